namespace EditItemsWithDetails_RIA
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Telerik.Windows.Controls;

    public partial class MainPage : UserControl
    {
        internal RadGridView ordersGrid;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/EditItemsWithDetails_RIA;component/MainPage.xaml", UriKind.Relative));
            this.ordersGrid = ((RadGridView)(this.FindName("ordersGrid")));
        }
    }
}
