/*
 * Tests a flow items control's selection and hover visual states, driven through the emulator's
 * tap and hover commands, and the visual-tree search helpers, which need no running application.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FendaVia.FlowControls;
using WindowsPhone;
using Xunit;

public class FlowTests
{
	[Fact]
	public void TapSelectsOneItemAndHoverCountsOnlyInTheMainTree()
	{
		var flow = new FlowItemsControlBase { Name = "flow" };
		foreach (string item in new[] { "one", "two", "three" })
			flow.Items.Add(item);
		var root = new Grid();
		root.Children.Add(flow);
		new Application().RootVisual = root;
		Emulator.Start(Application.Current, null);
		var items = Enumerable.Range(0, 3).Select(i => (FlowItem2D)flow.ItemContainerGenerator.ContainerFromIndex(i)).ToList();

		// Tapping item 0 and then item 2 leaves only item 2 selected, so a tap clears the earlier
		// selection.
		Emulator.Do("tap flow/0");
		Emulator.Do("tap flow/2");
		Assert.Equal("three", flow.SelectedItem);
		Assert.Equal(new[] { "Unselected", "Unselected", "Selected" }, items.Select(i => VisualStateManager.GetStates(i)["SelectionStates"]));
		Emulator.Do("hover flow/1");
		Assert.Equal("MouseOver", VisualStateManager.GetStates(items[1])["MouseStates"]);
		((IFlowItem2D)items[1]).Opacity = 0.5;
		Assert.Equal(0.5, items[1].Opacity);

		// Once the item has left the root visual's tree, a hover-off is ignored and MouseOver
		// stays.
		Application.Current.RootVisual = new Grid();
		Emulator.Hover(items[1], false);
		Assert.Equal("MouseOver", VisualStateManager.GetStates(items[1])["MouseStates"]);
	}

	[Fact]
	public void VisualTreeExtensionsFindDescendantsAndAntecedents()
	{
		var x = new TextBlock { Name = "x" };
		var y = new TextBlock { Name = "y" };
		var b = new TextBlock { Name = "x" };
		var a = new StackPanel { Name = "a" };
		a.Children.Add(x);
		a.Children.Add(y);
		var root = new Grid { Name = "root" };
		root.Children.Add(a);
		root.Children.Add(b);

		// Descendants come depth first: a's children x and y come before b.
		Assert.Equal(new[] { x, y, b }, root.GetDescendants<TextBlock>());
		Assert.Equal(new[] { x, b }, root.GetDescendants<TextBlock>("x"));
		// Descendant search skips its start, so the Grid root, itself a Panel, is not found, while
		// antecedent search starts at the element itself.
		Assert.Equal(a, root.GetDescendant<Panel>());
		Assert.Equal(y, root.GetDescendant<TextBlock>("y"));
		Assert.Null(root.GetDescendant<Image>());
		Assert.Equal(y, y.GetAntecedent<TextBlock>());
		Assert.Equal(a, y.GetAntecedent<Panel>());
		Assert.Equal(root, y.GetAntecedent<Panel>("root"));
		Assert.Null(y.GetAntecedent<Border>());
	}
}
