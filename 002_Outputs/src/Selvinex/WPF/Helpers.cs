namespace Selvinex.WPF {
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media;
    
    
    internal static class Helpers {
        
        internal static void LoadComponent(object target, System.Type type) {
            // The XAML is found by the type's simple name under UI/ in the Selvinex assembly, so
            // renaming a type without renaming its .xaml file breaks loading.
            System.Windows.Application.LoadComponent(target, new System.Uri(string.Format("/Selvinex;component/UI/{0}.xaml", type.Name), System.UriKind.Relative));
        }

        internal static System.Windows.ResourceDictionary LoadDictionary(string name) {
            return ((System.Windows.ResourceDictionary)(System.Windows.Application.LoadComponent(new System.Uri(string.Format("/Selvinex;component/UI/{0}.xaml", name), System.UriKind.Relative))));
        }

        internal static System.Windows.Style LoadStyle(System.Type type) {
            // The dictionary must be named after the type and hold a style keyed by the Type
            // object itself. If there is no such key, or the entry is not a Style, the result is
            // null.
            return (LoadDictionary(type.Name)[type] as Style);
        }

        /// <summary>
        /// Converts a color into its integer ARGB representation.
        /// </summary>
        /// <param name="color">Color to be converted in integer representation.</param>
        /// <returns>An integer ARGB representation of the color.</returns>
        public static int ColorToArgb(System.Windows.Media.Color color) {
            // A byte is promoted to int before shifting, so A=255, R=1, G=2, B=3 gives 0xFF010203.
            // Any alpha of 128 or more makes the result negative.
            return (((color.A << 24) | (color.R << 16)) 
                        | (color.G << 8)) 
                        | color.B;
        }
        
        /// <summary>
        /// Gets all visual children by a given parent instance.
        /// </summary>
        /// <typeparam name="T">The type of the children.</typeparam>
        /// <param name="parent">The parent of the children.</param>
        public static System.Collections.Generic.IEnumerable<T> FindVisualChildren<T>(DependencyObject parent) 
                    where T : DependencyObject {
            // A null parent yields an empty sequence instead of throwing.
            if ((parent == null)) {
                yield break;
            }
            // This is a depth-first walk: a matching child is yielded before its own descendants,
            // and the child count is read again on every pass.
            for (System.Int32 i = 0; 
                (i < VisualTreeHelper.GetChildrenCount(parent)); 
                ++i) {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (((child != null) 
                            && (child is T))) {
                    yield return (T)child;
                }
                // The walk also recurses below matches, so a T nested inside another T is found as
                // well.
                foreach (T subChild in FindVisualChildren<T>(child)) {
                    yield return subChild;
                }
            }
        }
        
        /// <summary>
        /// Gets all logical children by a given parent instance.
        /// </summary>
        /// <param name="parent">The parent of the children.</param>
        public static System.Collections.Generic.IEnumerable<T> FindLogicalChildren<T>(DependencyObject parent) 
                    where T : DependencyObject {
            if ((parent != null)) {
                // Logical children can be plain objects such as strings.
                foreach (object rawChild in LogicalTreeHelper.GetChildren(parent)) {
                    DependencyObject child = (rawChild as DependencyObject);
                    if (((child != null) 
                                && (child is T))) {
                        yield return (T)child;
                    }
                    // For a child that is not a DependencyObject, child is null here, and the
                    // recursive call yields nothing.
                    foreach (T subChild in FindLogicalChildren<T>(child)) {
                        yield return subChild;
                    }
                }
            }
        }
    }
}
