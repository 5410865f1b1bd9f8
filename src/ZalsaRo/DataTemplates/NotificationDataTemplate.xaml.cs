/*
 * A list cell whose layout InitializeComponent loads from its XAML.
 */
using Xamarin.Forms;

namespace ZalsaRo.DataTemplates
{
    public partial class NotificationDataTemplate : ViewCell
    {
        public NotificationDataTemplate()
        {
            InitializeComponent();
        }
    }
}
