/*
 * Finds the first element of a requested type in a WPF element tree, either anywhere in the visual
 * tree or among the direct logical children.
 */
using System.Windows;
using System.Windows.Media;

namespace TorlaVex.Tool.Utils
{
    public static class UIChildFinder
    {
        /// <summary>
        /// Depth-first search: each child is tested, then its whole subtree is searched before the
        /// next sibling. Returns null when nothing matches.
        /// </summary>
        public static UIChild? FindVisualChild<UIChild>(DependencyObject obj) where UIChild : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is UIChild)
                    return (UIChild?)child;
                else
                {
                    var childOfChild = FindVisualChild<UIChild>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }

            return null;
        }

        /// <summary>
        /// Checks only direct logical children. Items that are not DependencyObjects, such as
        /// strings, fail the type test and are skipped.
        /// </summary>
        public static UIChild? FindLogicalChild<UIChild>(DependencyObject? obj) where UIChild : DependencyObject
        {
            var children = LogicalTreeHelper.GetChildren(obj);

            foreach (var item in children)
            {
                if (item != null && item is UIChild child)
                {
                    return child;
                }
            }

            return null;
        }
    }
}
