/*
 * Declares hooks around serialization; the after-serialize and before-deserialize hooks take
 * fsData by ref, so they can replace the data itself.
 */
namespace FullSerializer {
    public interface fsISerializationCallbacks {
        void OnBeforeSerialize(System.Type storageType);
        void OnAfterSerialize(System.Type storageType, ref fsData data);
        void OnBeforeDeserialize(System.Type storageType, ref fsData data);
        void OnAfterDeserialize(System.Type storageType);
    }
}
