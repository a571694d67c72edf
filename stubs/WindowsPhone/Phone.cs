// Stand-in of the phone for running here: the phone's pages, frame, navigation and application bar.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
	public class PhoneApplicationPage : ContentControl
	{
		public NavigationService NavigationService { get; internal set; }
		public NavigationContext NavigationContext { get; internal set; }
		public ApplicationBar ApplicationBar { get; set; }

		protected virtual void OnNavigatedTo(NavigationEventArgs e) { }
		internal void NavigatedTo(Uri uri) => OnNavigatedTo(new NavigationEventArgs(uri));
	}

	public class PhoneApplicationFrame : ContentControl
	{
		readonly Stack<(PhoneApplicationPage Page, Uri Uri)> mBackStack = new Stack<(PhoneApplicationPage, Uri)>();
		Uri mSource;

		/// <summary>Creates the page whose view is the file that the uri names, and shows it.</summary>
		public bool Navigate(Uri source)
		{
			string[] parts = source.OriginalString.Split('?', 2);
			var assembly = Application.Current.GetType().Assembly;
			string className = (string)Xaml.Read(assembly, parts[0].TrimStart('/')).Attribute(Xaml.X + "Class");
			var page = (PhoneApplicationPage)Activator.CreateInstance(assembly.GetType(className, true));
			page.NavigationContext = new NavigationContext
			{
				QueryString = (parts.Length > 1 ? parts[1].Split('&') : new string[0]).Select(p => p.Split('=', 2)).ToDictionary(p => p[0], p => Uri.UnescapeDataString(p.Length > 1 ? p[1] : ""))
			};
			page.NavigationService = new NavigationService(this);
			if (Content is PhoneApplicationPage current)
				mBackStack.Push((current, mSource));
			// The page is created, shown and loaded before Navigate returns, whereas the phone's
			// frame navigates asynchronously and raises Navigating and Navigated events, none of
			// which exist here.
			Show(page, source);
			page.RaiseLoaded();
			return true;
		}

		public void GoBack()
		{
			var (page, uri) = mBackStack.Pop();
			Show(page, uri);
		}

		internal bool CanGoBack => mBackStack.Count > 0;

		void Show(PhoneApplicationPage page, Uri source)
		{
			mSource = source;
			// Only the page being shown gets OnNavigatedTo; the page left gets no OnNavigatedFrom
			// call, as it would on the phone.
			page.NavigatedTo(source);
			Content = page;
		}
	}

	public class Panorama : ItemsControl { }

	public class PanoramaItem : ContentControl
	{
		public string Header { get; set; }
	}
}

namespace Microsoft.Phone.Shell
{
	public class ApplicationBar
	{
		public IList Buttons { get; } = new List<object>();
		public IList MenuItems { get; } = new List<object>();
	}

	public class ApplicationBarMenuItem
	{
		public string Text { get; set; }
		public event EventHandler Click;
		internal void RaiseClick() => Click?.Invoke(this, EventArgs.Empty);
	}

	public class ApplicationBarIconButton : ApplicationBarMenuItem { }
}

namespace Microsoft.Phone.Tasks { internal static class NamespaceMarker { } }

namespace System.Windows.Navigation
{
	public class NavigationEventArgs : EventArgs
	{
		public NavigationEventArgs(Uri uri) { Uri = uri; }
		public Uri Uri { get; }
	}

	public sealed class NavigationContext
	{
		public IDictionary<string, string> QueryString { get; internal set; }
	}

	public sealed class NavigationService
	{
		readonly Microsoft.Phone.Controls.PhoneApplicationFrame mFrame;
		internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame) { mFrame = frame; }
		public bool Navigate(Uri source) => mFrame.Navigate(source);
	}
}
