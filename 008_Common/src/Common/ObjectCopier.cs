/*
 * Makes a deep copy of an object by reflection: Copy builds a new instance through the type's
 * public parameterless constructor, then CopyFields walks the instance fields. Fields of type
 * string, int, uint, bool, long or double are assigned as they stand. Any other non-null field
 * value goes back through Copy, so nested objects are copied recursively. When a type has no such
 * constructor, Copy hands back the same instance, so that part of the graph is shared rather than
 * copied.
 */
namespace Common
{
    using System;
    using System.Reflection;

    public class ObjectCopier
    {
        public ObjectCopier()
            : base()
        {
        }

        /// <summary>
        /// Requires a non-null source, since its runtime type is read first; CopyFields only calls
        /// it with non-null values.
        /// </summary>
        public object Copy(object source)
        {
            object target = this.CreateInstance(source.GetType());
            if (target == null)
            {
                return source;
            }
            this.CopyFields(target, source);
            return target;
        }
        private int depth = 1;
        private object CreateInstance(Type type)
        {
            // An empty type array asks for a public parameterless constructor; types without one,
            // such as arrays, get null here and are passed through uncopied by Copy.
            ConstructorInfo constructor = type.GetConstructor(new Type[0]);
            if (constructor == null)
            {
                return null;
            }
            return constructor.Invoke(new object[0]);
        }

        private bool NeedsDeepCopy(PropertyInfo property)
        {
            bool deep = true;
            if (((property.GetType() == typeof(uint)) || (property.GetType() == typeof(bool))) || (property.GetType() == typeof(double)))
            {
                deep = false;
            }
            return deep;
        }

        /// <summary>
        /// Enums, structs other than the listed primitives, and all reference types except string
        /// answer true and are routed through Copy.
        /// </summary>
        private bool NeedsDeepCopy(FieldInfo field)
        {
            bool deep = true;
            Type fieldType = field.FieldType;
            if (fieldType == typeof(string))
            {
                deep = false;
            }
            if ((((fieldType == typeof(int)) || (fieldType == typeof(uint))) || (fieldType == typeof(bool))) || ((fieldType == typeof(long)) || (fieldType == typeof(double))))
            {
                deep = false;
            }
            return deep;
        }

        private void CopyFields(object target, object source)
        {
            object value;
            object copy;
            this.depth++;
            // Copies public and private instance fields declared on the runtime type and its base
            // types; a cyclic object graph recurses without end.
            for (Type type = source.GetType(); type != null; type = type.BaseType)
            foreach (FieldInfo info in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (this.NeedsDeepCopy(info))
                {
                    value = info.GetValue(source);
                    // A null source value is skipped, so the target keeps whatever its constructor
                    // assigned to that field.
                    if (value != null)
                    {
                        copy = this.Copy(value);
                        info.SetValue(target, copy);
                    }
                }
                else
                {
                    info.SetValue(target, info.GetValue(source));
                }
            }
        }

        private void CopyProperties(object target, object source)
        {
            object value;
            object copy;
            foreach (PropertyInfo info in source.GetType().GetProperties())
            {
                if (this.NeedsDeepCopy(info))
                {
                    value = info.GetValue(source, null);
                    copy = this.Copy(value);
                    info.SetValue(target, copy, null);
                }
                else
                {
                    info.SetValue(target, info.GetValue(source, null), null);
                }
            }
        }
    }
}
