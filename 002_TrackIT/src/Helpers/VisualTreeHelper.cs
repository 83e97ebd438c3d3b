using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace TrackIT.Helpers
{
    public static class VisualTreeHelper
    {
        // Applied to any of Xamarin.Forms views
        // Can search for parent of specified type up the visual tree
        public static T GetParent<T>(this Element element) where T : Element
        {
            // Checks the element itself first, so an element of type T returns itself.
            if (element is T)
                return element as T;
            else
            return element.Parent != null ? element.Parent.GetParent<T>() : null;
        }

        // Applied to any of Xamarin.Forms views
        // Can search for children of specified type inside ContentView and layouts deeply
        public static IEnumerable<T> GetChildren<T>(this Element element) where T : Element
        {
            // Getting all properties of the element's type via reflection
            IEnumerable <PropertyInfo> props = element.GetType().GetRuntimeProperties();

            // Getting property Content
            PropertyInfo contentProperty = props.FirstOrDefault(w => w.Name == "Content");
            // An element with a Content property is never searched through Children, even when
            // Content is null.
            if (contentProperty != null)
            {
                // Getting value of property Content
                Element content = contentProperty.GetValue(element) as Element;
                if (content != null)
                {
                    // Testing element on type T
                    if (content is T)
                        yield return content as T;

                    // Recursive calling of this extension method inside element to get all children of specified type
                    foreach (T el in content.GetChildren<T>())
                    {
                        yield return el;
                    }
                }
            }
            else
            { 
            // Getting property Children (for class FlexLayout, Grid, Layout, RelativeLayout, StackLayout, TableSection)
            PropertyInfo childrenProperty = props.FirstOrDefault(w => w.Name == "Children");
            // Elements with neither property yield nothing; a null Children value makes the loop
            // throw.
            if (childrenProperty != null)
            {
                // Getting value of property Children
                IEnumerable content = childrenProperty.GetValue(element) as IEnumerable;
                foreach (var o in content)
                {
                        Element el = o as Element;
                        // Non-Element items in the collection are skipped.
                        if (el != null)
                        { 
                            // Testing element on type T
                            if (el is T)
                                yield return el as T;

                            // Recursive calling of this extension method inside element to get all children of specified type
                            foreach (T elChild in el.GetChildren<T>())
                            {
                                yield return elChild;
                            }
                        }
                    } 
                }
            }
        }
    }
}
