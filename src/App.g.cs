namespace EditItemsWithDetails_RIA
{
    using System;
    using System.Windows;

    public partial class App : Application
    {
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/EditItemsWithDetails_RIA;component/App.xaml", UriKind.Relative));
        }
    }
}
