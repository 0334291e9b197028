using System.Windows;
using NorteBex.ViewModels;

namespace NorteBex;

/// <summary>
/// The one window of the program. All its state and commands live in MainViewModel.
/// </summary>
public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();
        DataContext = new MainViewModel();
    }
}
