/*
 * Copies values between unrelated types using reflection. Each public instance property of the new
 * T receives the value of the source property with the same name and exactly the same type.
 * Unmatched properties keep their defaults, and a property whose read or write throws is skipped
 * silently.
 */
using System;
using System.Linq;

namespace JaldeTix.Helpers
{
    public static class TransformEntityHelper
    {
        /// <summary>
        /// Transforms a source entity to a target
        /// </summary>
        /// <typeparam name="T">Target object</typeparam>
        /// <param name="item">Origin object</param>
        /// <returns>Target object</returns>
        public static T TransformEntity<T>(object item)
        {
            //origin
            System.Reflection.PropertyInfo[] props = item.GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);

            //target
            T obj = Activator.CreateInstance<T>();
            var targetProps = obj.GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);

            //assign data
            if (props != null && targetProps != null)
            {
                foreach (System.Reflection.PropertyInfo p in targetProps)
                {
                    // Names match case-sensitively and types must be identical, so an int source
                    // will not fill a long or an int? target.
                    System.Reflection.PropertyInfo sP = props.FirstOrDefault(x => x.Name.Equals(p.Name) && x.PropertyType.Equals(p.PropertyType));
                    if (sP != null)
                    {
                        // A read-only target property or a throwing getter lands in the catch,
                        // which leaves only that property unset.
                        try
                        {
                            object pValue = sP.GetValue(item, null);
                            p.SetValue(obj, pValue, null);
                        }
                        catch (Exception)
                        {
                            //no logg needed
                        }
                    }
                }
            }
            return obj;
        }
    }
}
