/*
 * The two native value structs: a copy construction copies the value's bytes.
 */
namespace std {
    internal unsafe partial struct NativeValueA {
        private System.IntPtr m_value;

        public static void CopyConstruct(NativeValueA* target, NativeValueA* source) {
            *target = *source;
        }
    }

    internal unsafe partial struct NativeValueB {
        private System.IntPtr m_value;

        public static void CopyConstruct(NativeValueB* target, NativeValueB* source) {
            *target = *source;
        }
    }
}
