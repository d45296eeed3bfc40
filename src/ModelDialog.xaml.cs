using System.Windows;

// ReSharper disable once CheckNamespace
namespace Pegasus
{
    /// <summary>
    /// Interaction logic for ModelDialog.xaml
    /// </summary>
    public partial class ModelDialog : Window
    {
        public ModelDialog()
        {
            // Builds the window from the XAML, which declares a title text box and an input text
            // block.
            InitializeComponent();
        }
    }
}
