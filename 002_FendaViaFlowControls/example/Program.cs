// One short example of the library: an application whose root visual holds a flow items control
// of three items; it taps and hovers one, and prints the selected item and each item's states.
using System;
using System.Windows;
using System.Windows.Controls;
using FendaVia.FlowControls;
using WindowsPhone;

var flow = new FlowItemsControlBase { Name = "flow" };
foreach (var item in new[] { "one", "two", "three" })
	flow.Items.Add(item);
var root = new Grid();
root.Children.Add(flow);
new Application().RootVisual = root;
Emulator.Start(Application.Current, null);

foreach (var command in new[] { "tap flow/1", "hover flow/1", "leave flow/1", "tap flow/2" })
{
	Emulator.Do(command);
	Console.WriteLine("> " + command + Environment.NewLine + "SelectedItem: " + flow.SelectedItem + Environment.NewLine + Emulator.Screen());
}
