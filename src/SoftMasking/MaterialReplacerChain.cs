/*
 * Combines several material replacers into one. Each call tries them in ascending order and
 * returns the first non-null replacement. The constructor copies the given replacers, appends one
 * more and sorts them, so the chain reports its lowest member order as its own.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SoftMasking {
    public class MaterialReplacerChain: IMaterialReplacer {
        public MaterialReplacerChain(IEnumerable<IMaterialReplacer> replacers, IMaterialReplacer yetAnother) {
            _replacers = replacers.ToList();
            _replacers.Add(yetAnother);
            Initialize();
        }

        public int order { get; private set; }

        public Material Replace(Material material) {
            for (int n=0; n < _replacers.Count; ++n) {
                Material replacement;
                // A null result means this replacer declined, so the loop moves on to the next
                // one; a null from the whole chain means that none matched.
                if ((replacement = _replacers[n].Replace(material)) != null)
                    return replacement;
            }
            
            return null;
        }

        void Initialize() {
            _replacers.Sort((a, b) => a.order.CompareTo(b.order));
            order = _replacers[0].order;
        }

        readonly List<IMaterialReplacer> _replacers;
    }
}
