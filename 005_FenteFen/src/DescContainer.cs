/*
 * Lists every class in the assembly of the concrete container type that derives from CmdDesc, in a
 * fixed order. Classes marked with AssemblyIndexOrderAttribute come first, ordered by their
 * attribute value. All the other classes follow, ordered ordinally by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenteFen
{
    public class DescContainer
    {
        /// <summary>
        /// The constructor is protected, so only subclasses can create a container; the start id is
        /// stored as given.
        /// </summary>
        protected DescContainer(int startId)
        {
            StartId = startId;
        }

        public int StartId { get; private set; }

        public List<Type> GetDescriptions()
        {
            // GetType() resolves to the runtime subclass, so the scan covers the subclass's
            // assembly, not necessarily this file's assembly.
            var desc = GetType().Assembly.GetTypes().Where(c => c.IsSubclassOf(typeof(CmdDesc))).ToList();

            var list = new List<KeyValuePair<Type, int>>();
            foreach (Type data in desc)
            {
                var orderAttribute = Attribute.GetCustomAttribute(data, typeof(AssemblyIndexOrderAttribute)) as AssemblyIndexOrderAttribute;
                if (orderAttribute != null)
                    list.Add(new KeyValuePair<Type, int>(data, orderAttribute.AssemblyIndexOrder));
            }
            // Example: A with order 2, B with order 1, and C and D with no attribute come out as
            // B, A, C, D.
            Sort(list);

            var sorted = new List<Type>();
            sorted.AddRange(list.Select(c => c.Key));
            var unsorted = desc.Where(c => !sorted.Contains(c)).ToList();

            unsorted.Sort((x, y) => String.Compare(x.Name, y.Name, StringComparison.Ordinal));
            sorted.AddRange(unsorted);
            return sorted;
        }

        /// <summary>
        /// Insertion sort by ascending attribute value. It is stable because it only shifts on a
        /// strict greater-than, so types with equal values keep their reflection order.
        /// </summary>
        void Sort(List<KeyValuePair<Type, int>> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                KeyValuePair<Type, int> val = list[i];
                int j = i - 1;

                while (j >= 0 && list[j].Value > val.Value)
                {
                    list[j + 1] = list[j];
                    j--;
                }
                list[j + 1] = val;
            }
        }
    }
}
