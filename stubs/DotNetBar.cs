// Stand-in for DevComponents.DotNetBar, a commercial WinForms toolbar library that no registry
// here serves: only the item classes and the Text that LocalizationManager sets.
namespace DevComponents.DotNetBar
{
    public class BaseItem
    {
        public string Text { get; set; }
    }

    public class ButtonItem : BaseItem
    {
    }

    public class CheckBoxItem : BaseItem
    {
    }
}
