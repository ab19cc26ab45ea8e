/*
 * Code-behind for a data grid control whose constructor only loads its XAML layout.
 */
namespace Ellatro.TouchSetting.lib.Control
{
    /// <summary>
    /// DataGridControl.xaml 的互動邏輯
    /// </summary>
    public partial class DataGridControl
    {
        public DataGridControl()
        {
            InitializeComponent();
        }
    }
}
