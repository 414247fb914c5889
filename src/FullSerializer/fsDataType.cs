/*
 * Enumerates seven JSON-style value kinds, with Int64 kept apart from Double.
 */
namespace FullSerializer {
    public enum fsDataType {
        Array,
        Object,
        Double,
        Int64,
        Boolean,
        String,
        Null
    }
}
