/*
 * The marshalers' conversions: each copies a managed value to native memory and adds the buffer
 * that frees it to the context's clean-up list.
 */
using System.Collections.Generic;
using System.Text;
using Dranetia.Mpf;

namespace msclr.interop
{
   internal partial class marshal_context
   {
      public partial class AnsiStringMarshaler
      {
         /// <summary>
         /// The native string belongs to the buffer object added to cleanUpList. The returned
         /// pointer stays valid only while that buffer lives. The buffer's constructor fills in to
         /// through its address.
         /// </summary>
         public static unsafe sbyte* marshal_as(ref string from, LinkedList<object> cleanUpList)
         {
            sbyte* to = null;
            cleanUpList.AddLast(new NativeStringBuffer(&to, from));
            return to;
         }
      }

      public partial class WideStringMarshaler
      {
         public static unsafe char* marshal_as(ref string from, LinkedList<object> cleanUpList)
         {
            char* to = null;
            cleanUpList.AddLast(new WideStringBuffer(&to, from));
            return to;
         }
      }

      public partial class MediaTypeMarshaler
      {
         public static unsafe MPF._MEDIA_TYPE* marshal_as(ref MediaType from, LinkedList<object> cleanUpList)
         {
            MPF._MEDIA_TYPE* to = null;
            cleanUpList.AddLast(new MediaTypeBuffer(&to, from));
            return to;
         }
      }
   }

   internal partial class NativeStringBuffer
   {
      /// <summary>
      /// Encodes the string with Encoding.Default and allocates one byte more than the encoding
      /// needs. It then copies the bytes and adds a zero terminator, so "abc" takes 4 bytes. A null
      /// string makes GetBytes throw before anything is allocated.
      /// </summary>
      public unsafe NativeStringBuffer(sbyte** toObject, string fromObject)
      {
         byte[] bytes = Encoding.Default.GetBytes(fromObject);
         _ptr = (sbyte*)Module1.AllocateMemory((uint)bytes.Length + 1);
         for (int i = 0; i < bytes.Length; i++)
         {
            _ptr[i] = (sbyte)bytes[i];
         }
         _ptr[bytes.Length] = 0;
         *toObject = _ptr;
      }
   }

   internal partial class MediaTypeBuffer
   {
      public unsafe MediaTypeBuffer(MPF._MEDIA_TYPE** toObject, MediaType fromObject)
      {
         // Builds a new marshal_context, then allocates the native media type and copies the class
         // and subclass into it as ints.
         context = new marshal_context();
         toPtr = (MPF._MEDIA_TYPE*)Module1.@new((uint)sizeof(MPF._MEDIA_TYPE));
         toPtr->m_nClass = (int)fromObject.Class;
         toPtr->m_nSubclass = (int)fromObject.Subclass;
         *toObject = toPtr;
      }
   }
}
