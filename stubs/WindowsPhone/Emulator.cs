// Stand-in of the phone for running here: starts an application as the phone does, takes the
// user's taps and keys as commands, and prints the screen as text. It has no counterpart on the phone.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework.Media;

namespace WindowsPhone
{
	public static class Emulator
	{
		static readonly ConcurrentQueue<(SendOrPostCallback Callback, object State)> sPosted = new ConcurrentQueue<(SendOrPostCallback, object)>();

		/// <summary>The UI thread's queue: work posted from other threads runs between commands.</summary>
		class UiThread : SynchronizationContext
		{
			public override void Post(SendOrPostCallback d, object state) => sPosted.Enqueue((d, state));
		}

		/// <summary>Starts the application's lifetime services and navigates to the start page, if one is named.</summary>
		public static void Start(Application app, string uri)
		{
			SynchronizationContext.SetSynchronizationContext(new UiThread());
			sPosted.Clear();
			DispatcherTimer.Running.Clear();
			MediaPlayer.Reset();
			foreach (IApplicationService service in app.ApplicationLifetimeObjects.OfType<IApplicationService>())
				service.StartService(new ApplicationServiceContext());
			if (uri != null)
				((PhoneApplicationFrame)app.RootVisual).Navigate(new Uri(uri, UriKind.Relative));
			Pump();
		}

		/// <summary>Starts the application, then reads one command a line from standard input and prints the screen after each.</summary>
		public static void Run(Application app, string uri)
		{
			Start(app, uri);
			Console.WriteLine(Screen());
			string line;
			while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
			{
				try
				{
					Do(line);
				}
				catch (Exception e)
				{
					Console.WriteLine("error: " + e.Message);
				}
				Console.WriteLine(Screen());
			}
			Do("quit");
		}

		/// <summary>tap PATH, hover PATH, leave PATH, type PATH TEXT, appbar TEXT, back, wait SECONDS or quit.</summary>
		public static void Do(string line)
		{
			string[] words = line.Trim().Split(' ', 2);
			string argument = words.Length > 1 ? words[1] : "";
			var frame = Application.Current.RootVisual as PhoneApplicationFrame;
			switch (words[0])
			{
				case "tap":
					Find(argument).Tap();
					break;
				case "hover":
				case "leave":
					Hover(Find(argument), words[0] == "hover");
					break;
				case "type":
					string[] pathAndText = argument.Split(' ', 2);
					((TextBox)Find(pathAndText[0])).Text = pathAndText.Length > 1 ? pathAndText[1] : "";
					break;
				case "appbar":
					var bar = ((PhoneApplicationPage)frame.Content).ApplicationBar;
					bar.Buttons.Cast<ApplicationBarMenuItem>().Concat(bar.MenuItems.Cast<ApplicationBarMenuItem>()).First(i => i.Text == argument).RaiseClick();
					break;
				case "back":
					if (frame.CanGoBack)
						frame.GoBack();
					break;
				case "wait":
					DateTime end = DateTime.UtcNow.AddSeconds(double.Parse(argument, System.Globalization.CultureInfo.InvariantCulture));
					while (DateTime.UtcNow < end)
					{
						Pump();
						Thread.Sleep(10);
					}
					break;
				case "quit":
					foreach (IApplicationService service in Application.Current.ApplicationLifetimeObjects.OfType<IApplicationService>())
						service.StopService();
					break;
				default:
					throw new ArgumentException("unknown command " + words[0]);
			}
			Pump();
		}

		/// <summary>The mouse enters or leaves the element.</summary>
		public static void Hover(UIElement element, bool enter) => ((Control)element).Hover(enter);

		static void Pump()
		{
			while (sPosted.TryDequeue(out var posted))
				posted.Callback(posted.State);
			DateTime now = DateTime.UtcNow;
			foreach (DispatcherTimer timer in DispatcherTimer.Running.ToList())
				timer.Fire(now);
		}

		/// <summary>
		/// NAME is a shown element's x:Name; NAME/INDEX is row INDEX of a list (a ListBox row is
		/// selected, and the tap goes to the row's content); NAME/INDEX/INNER is the element INNER in that row.
		/// </summary>
		public static UIElement Find(string path)
		{
			string[] parts = path.Split('/');
			UIElement element = Named(Application.Current.RootVisual, parts[0]);
			if (parts.Length > 1 && element is ItemsControl list)
			{
				int index = int.Parse(parts[1]);
				if (parts.Length == 2 && list is ListBox listBox)
					listBox.SelectedIndex = index;
				element = list.ItemContainerGenerator.ContainerFromIndex(index) as UIElement;
				element = parts.Length > 2 ? Named(element, parts[2]) : (element as ContentControl)?.Content as UIElement ?? element;
			}
			return element ?? throw new ArgumentException("nothing shown at " + path);
		}

		static UIElement Named(UIElement root, string name)
		{
			if (root == null || root.Visibility == Visibility.Collapsed)
				return null;
			if ((root as FrameworkElement)?.Name == name)
				return root;
			return root.VisualChildren.Select(child => Named(child, name)).FirstOrDefault(found => found != null);
		}

		/// <summary>A line for each shown element that shows something, indented by depth; a list's rows numbered, the selected one marked *.</summary>
		public static string Screen()
		{
			var text = new StringBuilder();
			Print(Application.Current.RootVisual, 0, text);
			return text.ToString();
		}

		static void Print(UIElement element, int depth, StringBuilder text)
		{
			string line = Describe(element);
			if (line.Length > 0)
				text.Append(' ', 2 * depth++).AppendLine(line);
			var list = element as ItemsControl;
			var children = element.VisualChildren.ToList();
			for (int index = 0; index < children.Count; index++)
			{
				UIElement child = children[index];
				if (child.Visibility != Visibility.Visible)
					continue;
				if (list != null && list.Items[index] != child)
				{
					string row = string.Join(" ", Flatten(child).Select(Describe).Where(d => d.Length > 0));
					text.Append(' ', 2 * depth).Append((list as ListBox)?.SelectedIndex == index ? "*" : "").AppendLine("#" + index + " " + row);
				}
				else
					Print(child, depth, text);
			}
		}

		static IEnumerable<UIElement> Flatten(UIElement element)
		{
			return new[] { element }.Concat(element.VisualChildren.Where(c => c.Visibility == Visibility.Visible).SelectMany(Flatten));
		}

		static string Describe(UIElement element)
		{
			var parts = new List<string>();
			if (element is PhoneApplicationPage)
				parts.Add(element.GetType().Name);
			if (!string.IsNullOrEmpty((element as FrameworkElement)?.Name))
				parts.Add(((FrameworkElement)element).Name);
			if (element is TextBlock block && !string.IsNullOrEmpty(block.Text))
				parts.Add("\"" + block.Text + "\"");
			if (element is TextBox box)
				parts.Add("[" + box.Text + "]");
			if (element is ToggleButton toggle)
				parts.Add(toggle.IsChecked == true ? "[x]" : "[ ]");
			if (element is Image image)
				parts.Add(image.Source != null ? "<picture>" : "<no picture>");
			if (element is PanoramaItem item)
				parts.Add(item.Header);
			if (element is ContentControl content && content.Content is string caption)
				parts.Add("(" + caption + ")");
			if (element is Control control && control.States.Count > 0)
				parts.Add("{" + string.Join(", ", control.States.Values) + "}");
			if (element.Opacity < 1 && parts.Count > 0)
				parts.Add("dimmed");
			return string.Join(" ", parts);
		}
	}
}
