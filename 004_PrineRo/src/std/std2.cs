/*
 * Gives two native value structs a CopyFrom entry that copy-constructs the value at the first
 * pointer from the second.
 */
namespace std {
    internal unsafe partial struct NativeValueA {
        public static void CopyFrom(NativeValueA* t, NativeValueA* @as) {
            NativeValueA.CopyConstruct(t, @as);
        }
    }

    internal unsafe partial struct NativeValueB {
        public static void CopyFrom(NativeValueB* t, NativeValueB* @as) {
            NativeValueB.CopyConstruct(t, @as);
        }
    }
}
