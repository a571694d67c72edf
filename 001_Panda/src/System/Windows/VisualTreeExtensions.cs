using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace System.Windows
{
    public static class VisualTreeExtensions
    {
        /// <summary>         
        /// Gets all descendants of the specified element.         
        /// </summary>         
        /// <param name="parent">The root element that marks the start of the search.</param>         
        /// <returns>Returns all descendants of the specified element.</returns>         
        public static List<T> GetDescendants<T>(this DependencyObject parent) where T : UIElement
        {
            // The search is depth-first and pre-order, so a child comes before its own descendants
            // and before its later siblings. For example, with children A(x, y) and B, the order
            // is A, x, y, B.
            List<T> descendants = new List<T>();
            int childCount = VisualTreeHelper.GetChildrenCount(parent);
            if (childCount > 0)
            {
                for (int i = 0; i < childCount; i++)
                {
                    // This cast throws if a visual child is a DependencyObject that is not a
                    // UIElement, and then the whole search fails.
                    UIElement child = (UIElement)VisualTreeHelper.GetChild(parent, i);
                    if (child is T)
                    {
                        descendants.Add((T)child);
                    }
                    // The recursion runs whether or not the child matched, so nested matches are
                    // returned as well.
                    descendants.AddRange(child.GetDescendants<T>());
                }

                return descendants;
            }
            else
            {
                // A leaf or an unrendered element has no visual children, so the result is an
                // empty list, never null.
                return new List<T>();
            }
        }

        /// <summary>         
        /// Gets all descendants of the specified element with the specified name.         
        /// </summary>         
        /// <param name="parent">The root element that marks the start of the search.</param>         
        /// <param name="elementName">The exact name of the element to find.</param>         
        /// <returns>Returns all descendants of the specified element with the specified name.</returns>         
        public static List<T> GetDescendants<T>(this DependencyObject parent, string elementName) where T : UIElement
        {
            // This search uses the same depth-first pre-order as the unnamed overload. A
            // descendant counts only when it is a FrameworkElement whose Name equals elementName
            // exactly, which is case-sensitive.
            List<T> descendants = new List<T>();

            int childCount = VisualTreeHelper.GetChildrenCount(parent);
            if (childCount > 0)
            {
                for (int i = 0; i < childCount; i++)
                {
                    UIElement child = (UIElement)VisualTreeHelper.GetChild(parent, i);
                    // Elements that are not FrameworkElements can never match, because only
                    // FrameworkElement carries a Name.
                    if (child is T && child is FrameworkElement && ((FrameworkElement)child).Name == elementName)
                    {
                        descendants.Add((T)child);
                    }
                    descendants.AddRange(child.GetDescendants<T>(elementName));
                }

                return descendants;
            }
            else
            {
                return new List<T>();
            }
        }

        /// <summary>         
        /// Gets first descendant of the specified element.         
        /// </summary>         
        /// <param name="parent">The root element that marks the start of the search.</param>         
        /// <returns>Returns first occurance of a descendant of the specified element.</returns>         
        public static T GetDescendant<T>(this DependencyObject parent) where T : UIElement
        {
            // The whole subtree is collected even though only the first match is used, so the cost
            // grows with tree size.
            List<T> value = parent.GetDescendants<T>();
            if (value.Count > 0)
                return value[0];
            else
                return default(T);
        }

        /// <summary>         
        /// Gets first descendant of the specified element with the specified name.         
        /// </summary>         
        /// <param name="parent">The root element that marks the start of the search.</param>         
        /// <param name="elementName">The exact name of the element to find.</param>         
        /// <returns>Returns first occurance of a descendant of the specified element with the specified name.</returns>         
        public static T GetDescendant<T>(this DependencyObject parent, string elementName) where T : UIElement
        {
            List<T> value = parent.GetDescendants<T>(elementName);
            if (value.Count > 0)
                return value[0];
            else
                return default(T);
        }

        /// <summary>         
        /// Gets the antecedent of the specified root element.         
        /// </summary>         
        /// <param name="root">The element whose antecedent is being sought.</param>         
        /// <returns>Returns the antecedent of the specified root element.</returns>         
        public static T GetAntecedent<T>(this DependencyObject root) where T : UIElement
        {
            // The walk up begins with root itself, so an element of type T returns itself rather
            // than its parent.
            if (root == null)
                return null;
            if (root is T)
            {
                return (T)root;
            }
            else
            {
                // This follows the visual parent only. At the top of the visual tree the parent is
                // null and the method returns null.
                DependencyObject parent = VisualTreeHelper.GetParent(root);
                if (parent == null)
                    return null;

                return parent.GetAntecedent<T>();
            }
        }

        /// <summary>         
        /// Gets the antecedent of the specified root element with the specified name.         
        /// </summary>         
        /// <param name="root">The element whose antecedent is being sought.</param>         
        /// <param name="elementName">The exact name of the element to find.</param>         
        /// <returns>Returns the antecedent of the specified root element with the specified name.</returns>         
        public static T GetAntecedent<T>(this DependencyObject root, string elementName) where T : UIElement
        {
            if (root == null)
                return null;
            // The match requires both the type and the exact Name. Elements with a different name
            // are skipped, and the walk keeps going upward.
            if (root is T && root is FrameworkElement && ((FrameworkElement)root).Name == elementName)
            {
                return (T)root;
            }
            else
            {
                DependencyObject parent = VisualTreeHelper.GetParent(root);
                if (parent == null)
                    return null;

                return parent.GetAntecedent<T>(elementName);
            }
        }
    }
}
