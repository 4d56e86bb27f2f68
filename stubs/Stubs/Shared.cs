// Stand-ins for the Syncfusion WPF shared controls and skin manager, which are not served here.
// Written for this project from its callers, with only the members they use.
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Syncfusion.Windows.Shared
{
    public class NotificationObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// A text box for an amount in the current culture's currency. With no null option, as the
    /// windows use it, an empty or unreadable text is the Value 0.
    /// </summary>
    public class CurrencyTextBox : TextBox
    {
        public decimal? Value
        {
            get
            {
                decimal value;
                decimal.TryParse(Text, NumberStyles.Currency, CultureInfo.CurrentCulture, out value);
                return value;
            }
            set { Text = value.HasValue ? value.Value.ToString("C", CultureInfo.CurrentCulture) : ""; }
        }
    }
}

namespace Syncfusion.SfSkinManager
{
    public enum VisualStyles
    {
        Default,
        Metro
    }

    /// <summary>
    /// Stand-in: themes are not rebuilt, so the controls keep WPF's own look.
    /// </summary>
    public static class SfSkinManager
    {
        public static void SetVisualStyle(DependencyObject obj, VisualStyles style)
        {
        }
    }
}
