/*
 * Holds PowerShell scripts as raw string literals for managing a custom power plan. The activation
 * script reads the active plan, deletes any other plan already carrying the target name, clones
 * the active plan, renames it, writes processor, disk, PCIe, USB, display and sleep values for
 * both AC and DC power, activates it and verifies the result. The revert and detection scripts are
 * short and depend on the same "(name)" pattern in powercfg output that the activation check uses.
 */
namespace NorteBex.Services;

public static class PowerPlanScriptFactory
{
    /// <summary>
    /// If the active plan already has the target name it is retuned in place rather than cloned.
    /// New-VortexPlan tries the active plan, the $ultimateGuid scheme, SCHEME_MIN and
    /// SCHEME_BALANCED in that order, and restores the default schemes as a last resort. Setting
    /// writes are optional, so a value the machine does not support does not abort the script,
    /// whereas changename and setactive throw on failure; only the first plan matching the name is
    /// deleted.
    /// </summary>
    public static string CreateActivateScript()
    {
        return """
$ErrorActionPreference = 'Stop'
$targetName = 'Vortex'
$description = 'Vortex power plan. Freshly cloned from the active FRAMESYNC/current plan on this PC, then tuned by Vortex for low latency and performance.'
$ultimateGuid = 'e9a42b02-d5df-448d-aa00-03f14749eb61'

function Get-GuidFromText([string]$text) {
  $match = [regex]::Match($text, '([a-fA-F0-9]{8}-[a-fA-F0-9]{4}-[a-fA-F0-9]{4}-[a-fA-F0-9]{4}-[a-fA-F0-9]{12})')
  if ($match.Success) { return $match.Groups[1].Value }
  return $null
}

function Get-NameFromSchemeText([string]$text) {
  $match = [regex]::Match($text, '\(([^)]*)\)')
  if ($match.Success) { return $match.Groups[1].Value }
  return 'Current Plan'
}

function Get-ActivePlanGuid {
  return Get-GuidFromText ((powercfg /getactivescheme 2>&1) | Out-String)
}

function Get-ActivePlanName {
  return Get-NameFromSchemeText ((powercfg /getactivescheme 2>&1) | Out-String)
}

function Get-PlanGuidByName([string]$name) {
  $escaped = [regex]::Escape($name)
  foreach ($line in (powercfg /list 2>&1)) {
    if ($line -match "Power Scheme GUID:\s+([a-fA-F0-9-]{36}).*\($escaped\)") {
      return $Matches[1]
    }
  }
  return $null
}

function Invoke-PowerCfg([string[]]$Arguments, [switch]$Optional) {
  $output = & powercfg @Arguments 2>&1
  if ($LASTEXITCODE -ne 0 -and -not $Optional) {
    throw (($output | Out-String).Trim())
  }
  return ($output | Out-String)
}

function New-VortexPlan([string]$preferredSource) {
  $sources = New-Object System.Collections.Generic.List[string]
  if ($preferredSource) { $sources.Add($preferredSource) }
  $sources.Add($ultimateGuid)
  $sources.Add('SCHEME_MIN')
  $sources.Add('SCHEME_BALANCED')

  foreach ($source in ($sources | Select-Object -Unique)) {
    $created = Invoke-PowerCfg @('-duplicatescheme', $source) -Optional
    $guid = Get-GuidFromText $created
    if ($LASTEXITCODE -eq 0 -and $guid) { return $guid }
  }

  Invoke-PowerCfg @('-restoredefaultschemes') -Optional | Out-Null
  $created = Invoke-PowerCfg @('-duplicatescheme', 'SCHEME_BALANCED')
  $guid = Get-GuidFromText $created
  if ($guid) { return $guid }
  throw 'Windows did not return a usable GUID for the Vortex power plan.'
}

$sourceGuid = Get-ActivePlanGuid
$sourceName = Get-ActivePlanName
if (-not $sourceGuid) {
  throw 'Windows did not report an active power plan to clone.'
}

$existingVortexGuid = Get-PlanGuidByName $targetName
if ($existingVortexGuid -and $existingVortexGuid -ne $sourceGuid) {
  Invoke-PowerCfg @('-delete', $existingVortexGuid) -Optional | Out-Null
}

$targetGuid = if ($sourceName -eq $targetName) { $sourceGuid } else { New-VortexPlan $sourceGuid }
$descriptionWithSource = "$description Source: $sourceName ($sourceGuid)."

Invoke-PowerCfg @('-changename', $targetGuid, $targetName, $descriptionWithSource) | Out-Null

$settings = @(
  @('SUB_PROCESSOR','PROCTHROTTLEMIN','100'),
  @('SUB_PROCESSOR','PROCTHROTTLEMAX','100'),
  @('SUB_PROCESSOR','PERFBOOSTMODE','2'),
  @('SUB_PROCESSOR','PERFBOOSTPOL','100'),
  @('SUB_PROCESSOR','PERFEPP','0'),
  @('SUB_PROCESSOR','CPMINCORES','100'),
  @('SUB_PROCESSOR','CPMAXCORES','100'),
  @('SUB_DISK','DISKIDLE','0'),
  @('SUB_PCIEXPRESS','ASPM','0'),
  @('SUB_USB','USBSELECTIVESUSPEND','0'),
  @('SUB_VIDEO','VIDEOIDLE','0'),
  @('SUB_SLEEP','STANDBYIDLE','0'),
  @('SUB_SLEEP','HIBERNATEIDLE','0')
)

foreach ($setting in $settings) {
  Invoke-PowerCfg @('-setacvalueindex', $targetGuid, $setting[0], $setting[1], $setting[2]) -Optional | Out-Null
  Invoke-PowerCfg @('-setdcvalueindex', $targetGuid, $setting[0], $setting[1], $setting[2]) -Optional | Out-Null
}

Invoke-PowerCfg @('/setactive', $targetGuid) | Out-Null

$verified = powercfg /getactivescheme 2>&1 | Out-String
if ($verified -notmatch [regex]::Escape($targetGuid) -or $verified -notmatch '\(Vortex\)') {
  throw "Vortex power plan was created but did not verify as active. Active scheme: $verified"
}

"Activated power plan: Vortex ($targetGuid). Cloned from: $sourceName ($sourceGuid)."
""";
    }

    /// <summary>
    /// Only switches the active scheme to Balanced; the cloned plan stays in the plan list.
    /// </summary>
    public static string CreateRevertScript()
    {
        return """
powercfg -setactive SCHEME_BALANCED
"Balanced plan restored."
""";
    }

    /// <summary>
    /// Prints Enabled whenever the active scheme's name in parentheses equals the target name,
    /// regardless of how that plan was created.
    /// </summary>
    public static string CreateDetectionScript()
    {
        return """
$active = powercfg -getactivescheme
if ($active -match "\(Vortex\)") { "Enabled" } else { "Disabled" }
""";
    }
}
