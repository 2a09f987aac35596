/*
 * Alternates list rows by each container's index in its owning ListBox: even indexes get
 * DefaultStyle, odd ones AlternateStyle.
 */
namespace newton2
{
	using System.Windows;
	using System.Windows.Controls;


public sealed class AlternatingRowStyleSelector : StyleSelector
{
	private Style DefaultStyleItem;
	private Style AlternateStyleItem;

	public AlternatingRowStyleSelector()
	{
	}

	public Style DefaultStyle
	{
		get
		{
			return this.DefaultStyleItem;
		}
		set
		{
			this.DefaultStyleItem = value;
		}
	}

	public Style AlternateStyle
	{
		get
		{
			return this.AlternateStyleItem;
		}
		set
		{
			this.AlternateStyleItem = value;
		}
	}

	public override Style SelectStyle(object item, DependencyObject obj)
	{
		ListBox lb = ItemsControl.ItemsControlFromItemContainer(obj) as ListBox;
		// A container outside a ListBox leaves lb null and throws. Index -1 counts as odd.
		int itemIndex = lb.ItemContainerGenerator.IndexFromContainer(obj);

		if (itemIndex % 2 == 0)
			return this.DefaultStyleItem;
		else return this.AlternateStyleItem;
	}
}
}
