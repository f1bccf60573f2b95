/*
 * Gives fixed-size native structs copy and destroy hooks and supplies a marshalling context for
 * moving values between managed and native forms. Each hook forwards straight to a Module1
 * routine; NativeSlot and NativeCopyOnly offer copying only. marshal_context keeps one cleanup
 * list that every one of its Marshal... methods passes to a marshaler, and disposing the context
 * disposes each IDisposable item in that list. The buffer classes free their native memory from
 * Dispose or a finalizer and clear their pointer afterwards, so a second free does nothing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Native;
using Dranetia.Mpf;

namespace Native
{
   /// <summary>
   /// Size = 28 fixes the managed size to the native layout; the contents are opaque here and
   /// reached only through Module1.
   /// </summary>
   [StructLayout(LayoutKind.Sequential, Size = 28)]
   internal struct NativeBuffer
   {
      public static unsafe void CopyValue(NativeBuffer* target, NativeBuffer* source)
      {
         Module1.CopyNativeBuffer(target, source);
      }

      public static unsafe void DestroyValue(NativeBuffer* value)
      {
         Module1.DestroyNativeBuffer(value);
      }
   }

   /// <summary>
   /// No DestroyValue and no explicit layout, unlike NativeBuffer.
   /// </summary>
   internal struct NativeSlot
   {
      public static unsafe void CopyValue(NativeSlot* target, NativeSlot* source)
      {
         Module1.AssignSlotValue(target, source);
      }
   }

   internal struct NativeCopyOnly
   {
      public static unsafe void CopyValue(NativeCopyOnly* target, NativeCopyOnly* source)
      {
         Module1.CopyNativeCopyOnly(target, source);
      }
   }
}

/// <summary>
/// Declared outside any namespace; a 4-byte holder with copy and destroy hooks like the ones below.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct NativeUnknown
{
   public static unsafe void CopyValue(NativeUnknown* target, NativeUnknown* source)
   {
      Module1.CopyUnknownPtrHolder(target, source);
   }

   public static unsafe void DestroyValue(NativeUnknown* value)
   {
      Module1.DestroyUnknownPtrHolder(value);
   }
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
public struct NativeDevice
{
   public static unsafe void CopyValue(NativeDevice* target, NativeDevice* source)
   {
      Module1.CopyDevicePtrHolder(target, source);
   }

   public static unsafe void DestroyValue(NativeDevice* value)
   {
      Module1.DestroyDevicePtrHolder(value);
   }
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
public struct NativePlugin
{
   public static unsafe void CopyValue(NativePlugin* target, NativePlugin* source)
   {
      Module1.CopyPluginPtrHolder(target, source);
   }

   public static unsafe void DestroyValue(NativePlugin* value)
   {
      Module1.DestroyPluginPtrHolder(value);
   }
}

/// <summary>
/// Internal 4-byte holder with the same copy/destroy pair as the public holders.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct NativeFactory
{
   public static unsafe void CopyValue(NativeFactory* target, NativeFactory* source)
   {
      Module1.CopyFactoryPtrHolder(target, source);
   }

   public static unsafe void DestroyValue(NativeFactory* value)
   {
      Module1.DestroyFactoryPtrHolder(value);
   }
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
public struct NativeMedia
{
   public static unsafe void CopyValue(NativeMedia* target, NativeMedia* source)
   {
      Module1.CopyMediaObjectPtrHolder(target, source);
   }

   public static unsafe void DestroyValue(NativeMedia* value)
   {
      Module1.DestroyMediaObjectPtrHolder(value);
   }
}

namespace msclr.interop
{
   internal class context_node_base
   {
      /// <summary>
      /// Static flag; subclasses hide it with new, so the value read depends on the type named in
      /// the expression, not the object's runtime type.
      /// </summary>
      public static bool _Needs_Context = true;

      public context_node_base()
      {
      }
   }

   internal partial class marshal_context : IDisposable
   {
      /// <summary>
      /// Shared by every marshal call on this context; Dispose walks it but never removes entries.
      /// </summary>
      internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

      public marshal_context()
      {
      }

      public unsafe DeviceType MarshalDeviceType(MPF._DEVICE_TYPE* from)
      {
         return DeviceTypeMarshaler.marshal_as(from, _clean_up_list);
      }

      public unsafe sbyte* MarshalAnsi(ref string from)
      {
         return AnsiStringMarshaler.marshal_as(ref from, _clean_up_list);
      }

      public unsafe char* MarshalWide(ref string from)
      {
         return WideStringMarshaler.marshal_as(ref from, _clean_up_list);
      }

      public unsafe MPF._MEDIA_TYPE* MarshalMediaType(ref MediaType from)
      {
         return MediaTypeMarshaler.marshal_as(ref from, _clean_up_list);
      }

      public unsafe string MarshalNativeString(NativeBuffer* from)
      {
         return NativeStringMarshaler.marshal_as(from, _clean_up_list);
      }

      /// <summary>
      /// Items that are not IDisposable are skipped; because the list is not cleared, a second
      /// Dispose reaches the same items again.
      /// </summary>
      private void DisposeCleanUpList()
      {
         foreach (object item in _clean_up_list)
         {
            IDisposable disposable = item as IDisposable;
            if (disposable != null)
            {
               disposable.Dispose();
            }
         }
      }

      /// <summary>
      /// With disposing false nothing is freed, since the list items are managed objects that may
      /// already have been finalized.
      /// </summary>
      protected virtual void Dispose(bool disposing)
      {
         if (disposing)
         {
            DisposeCleanUpList();
         }
      }

      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
      }

      public class DeviceTypeMarshaler
      {
         /// <summary>
         /// The cleanup list goes unused because the result is a managed DeviceType.
         /// </summary>
         public static unsafe DeviceType marshal_as(MPF._DEVICE_TYPE* from, LinkedList<object> cleanUpList)
         {
            return Module1.ConvertDeviceType(from);
         }
      }

      public partial class AnsiStringMarshaler
      {
      }

      public partial class WideStringMarshaler
      {
      }

      public class EmptyMarshaler
      {
      }

      public partial class MediaTypeMarshaler
      {
      }

      public class AnsiStringArrayMarshaler
      {
         public static unsafe string marshal_as(sbyte** from, LinkedList<object> cleanUpList)
         {
            return Module1.ConvertNativeStringToManaged(from);
         }
      }

      public class NativeStringMarshaler
      {
         /// <summary>
         /// Converts the native buffer into a managed string; the result needs no cleanup, so the
         /// list goes unused.
         /// </summary>
         public static unsafe string marshal_as(NativeBuffer* from, LinkedList<object> cleanUpList)
         {
            return Module1.ConvertStdStringToManaged(from);
         }
      }
   }

   internal partial class NativeStringBuffer : context_node_base, IDisposable
   {
      private unsafe sbyte* _ptr;

      ~NativeStringBuffer()
      {
         Dispose(false);
      }

      /// <summary>
      /// The null check and reset make repeated calls harmless, whether they come from Dispose or
      /// the finalizer.
      /// </summary>
      private unsafe void FreeBuffer()
      {
         if (_ptr != null)
         {
            Module1.FreeNativeArray(_ptr);
            _ptr = null;
         }
      }

      /// <summary>
      /// Both flags take the same path, since the only resource is native memory that is safe to
      /// free during finalization.
      /// </summary>
      protected virtual void Dispose(bool disposing)
      {
         FreeBuffer();
      }

      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
      }
   }

   internal class WideStringBuffer : context_node_base, IDisposable
   {
      private IntPtr _ip;

      public unsafe WideStringBuffer(char** toObject, string fromObject)
      {
         // StringToHGlobalUni copies the string as null-terminated UTF-16 into unmanaged memory
         // and returns IntPtr.Zero for a null string, which then writes a null pointer to the
         // caller.
         _ip = Marshal.StringToHGlobalUni(fromObject);
         *toObject = (char*)_ip.ToPointer();
      }

      ~WideStringBuffer()
      {
         Dispose(false);
      }

      /// <summary>
      /// Frees the block once and zeroes the handle, so later calls skip FreeHGlobal.
      /// </summary>
      private void FreeBuffer()
      {
         if (_ip != IntPtr.Zero)
         {
            Marshal.FreeHGlobal(_ip);
            _ip = IntPtr.Zero;
         }
      }

      protected virtual void Dispose(bool disposing)
      {
         FreeBuffer();
      }

      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
      }
   }

   internal class ContextFreeNodeA : context_node_base
   {
      /// <summary>
      /// Hides the base flag with false; it is read through this type's name.
      /// </summary>
      public static new bool _Needs_Context = false;

      public ContextFreeNodeA()
      {
      }
   }

   internal class ContextFreeNodeB : context_node_base
   {
      public static new bool _Needs_Context = false;

      public ContextFreeNodeB()
      {
      }
   }

   internal partial class MediaTypeBuffer : context_node_base, IDisposable
   {
      private unsafe MPF._MEDIA_TYPE* toPtr;
      private readonly marshal_context context;

      ~MediaTypeBuffer()
      {
         Dispose(false);
      }

      private unsafe void FreeBuffer()
      {
         if (toPtr != null)
         {
            Module1.delete(toPtr);
            toPtr = null;
         }
      }

      /// <summary>
      /// Disposing frees the native block, then disposes the context in a finally so it runs even
      /// if the delete throws; the finalizer path frees only the native block and leaves the
      /// managed context alone.
      /// </summary>
      protected virtual void Dispose(bool disposing)
      {
         if (disposing)
         {
            try
            {
               FreeBuffer();
            }
            finally
            {
               context.Dispose();
            }
         }
         else
         {
            FreeBuffer();
         }
      }

      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
      }
   }
}

namespace msclr
{
   internal struct _detail_class
   {
      /// <summary>
      /// _safe_true holds a non-null reference and _safe_false is null, so the two can be told
      /// apart by a null test alone.
      /// </summary>
      public static string _safe_true = dummy_struct.dummy_string;
      public static string _safe_false = null;

      public struct dummy_struct
      {
         public static readonly string dummy_string = "";
      }
   }
}
