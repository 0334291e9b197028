using System.Windows;

namespace NorteBex;

/// <summary>
/// The WPF application. It opens MainWindow at start.
/// </summary>
public partial class App : Application
{
}
