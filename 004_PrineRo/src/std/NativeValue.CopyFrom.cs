/*
 * Gives two native value structs a CopyFrom entry that copy-constructs the value at the first
 * pointer from the second.
 */
namespace std {
    internal unsafe partial struct NativeValueA {
        public static void CopyFrom(NativeValueA* target, NativeValueA* source) {
            NativeValueA.CopyConstruct(target, source);
        }
    }

    internal unsafe partial struct NativeValueB {
        public static void CopyFrom(NativeValueB* target, NativeValueB* source) {
            NativeValueB.CopyConstruct(target, source);
        }
    }
}
