/*
 * Wraps native framework objects (devices, plugins, event data, media objects, media controls,
 * media events, renderers, links and the framework itself) in managed classes derived from
 * Wrapper. Each wrapper constructor shown asks Module1.@new for a 4-byte block, sets it up through
 * the matching Init...PtrHolder call with null and 0 arguments, and keeps the result in an unsafe
 * field. Disposal nearly always runs Release first, then a finally block passes the same flag on
 * to the base Dispose, so base cleanup still happens if Release throws. MediaObject also owns an
 * ObjectParams wrapper that OnSetPointer creates and OnRelease tears down.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Security;

namespace Dranetia.Mpf
{
   #region Data structures
   
   /// <summary>
   /// Plain data pairing a device class with its subclass; the public fields carry no checks, so
   /// any combination can be stored.
   /// </summary>
   public class DeviceType
   {
      public DeviceClass      Class;
      public DeviceSubclass   Subclass;
   }

   #endregion

   #region Device wrappers

   public partial class Device : Wrapper
   {
      /// <summary>
      /// Either null, when the allocation returned null, or the initialized holder; the 4-byte
      /// allocation matches the Size = 4 layout of NativeDevice.
      /// </summary>
      protected unsafe NativeDevice* _device;

      public unsafe Device()
      {
         NativeDevice* holder = (NativeDevice*)Module1.@new(4u);
         // A null allocation leaves the field null instead of throwing, so code reading _device
         // has to handle a null holder.
         _device = holder != null ? Module1.InitDevicePtrHolder(holder, null, 0) : null;
      }

      /// <summary>
      /// Both branches differ only in the flag passed on; the try/finally makes base.Dispose run
      /// even when Release throws, and the exception still propagates afterwards.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            try
            {
               Release();
            }
            finally
            {
               base.Dispose(true);
            }
         }
         else
         {
            try
            {
               Release();
            }
            finally
            {
               base.Dispose(false);
            }
         }
      }
   }

   #endregion

   #region Plugin wrappers

   public partial class Plugin : Wrapper
   {
      protected unsafe NativePlugin* _plugin;

      public unsafe Plugin()
      {
         // Same allocate-then-initialize step as Device, producing a NativePlugin holder or null.
         NativePlugin* holder = (NativePlugin*)Module1.@new(4u);
         _plugin = holder != null ? Module1.InitPluginPtrHolder(holder, null, 0) : null;
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            try
            {
               Release();
            }
            finally
            {
               base.Dispose(true);
            }
         }
         else
         {
            try
            {
               Release();
            }
            finally
            {
               base.Dispose(false);
            }
         }
      }
   }
   #endregion

   #region EventData wrappers

   public partial class EventData : Wrapper
   {
      protected unsafe NativeEventData* _native;

      public unsafe EventData()
      {
         // A null allocation again leaves the holder field null.
         NativeEventData* holder = (NativeEventData*)Module1.@new(4u);
         _native = holder != null ? Module1.InitEventDataPtrHolder(holder, null, 0) : null;
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            try
            {
               Release();
            }
            finally
            {
               base.Dispose(true);
            }
         }
         else
         {
            try
            {
               Release();
            }
            finally
            {
               base.Dispose(false);
            }
         }
      }
   }
   #endregion

   #region MediaObject wrappers

   public partial class MediaObject : Wrapper
   {
      protected unsafe NativeMedia* _media;
      /// <summary>
      /// Parameters object owned by this wrapper; OnSetPointer replaces it and OnRelease releases,
      /// disposes and clears it.
      /// </summary>
      private ObjectParams _objectParams;

      public unsafe MediaObject()
      {
         NativeMedia* holder = (NativeMedia*)Module1.@new(4u);
         _media = holder != null ? Module1.InitMediaObjectPtrHolder(holder, null, 0) : null;
      }

      public ObjectParams ObjectParams
      {
         get { return _objectParams; }
         set { _objectParams = value; }
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            try
            {
               Release();
            }
            finally
            {
               base.Dispose(true);
            }
         }
         else
         {
            try
            {
               Release();
            }
            finally
            {
               base.Dispose(false);
            }
         }
      }

      /// <summary>
      /// Tears the parameters down in order: Release, then Dispose if the object implements
      /// IDisposable, then clears the field.
      /// </summary>
      protected override void OnRelease()
      {
         if (ObjectParams != null)
         {
            ObjectParams.Release();
            var disposable = ObjectParams as IDisposable;
            if (disposable != null)
            {
               disposable.Dispose();
            }
            // Clearing the field makes a repeat call find null and do nothing.
            ObjectParams = null;
         }
      }

      /// <summary>
      /// Rebuilds ObjectParams from the wrapper's current pointer through Convert, assigning it
      /// without touching the object held before.
      /// </summary>
      protected override void OnSetPointer()
      {
         ObjectParams = Convert<ObjectParams>();
      }
   }

   #endregion

   #region MediaControl wrappers

   public partial class MediaControl : Wrapper
   {
      protected unsafe NativeMediaControl*  _media;

      public unsafe MediaControl()
      {
         // Same holder pattern, typed as NativeMediaControl.
         NativeMediaControl* holder = (NativeMediaControl*)Module1.@new(4u);
         _media = holder != null ? Module1.InitMediaControlPtrHolder(holder, null, 0) : null;
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            try
            {
               Release();
            }
            finally
            {
               base.Dispose(true);
            }
         }
         else
         {
            try
            {
               Release();
            }
            finally
            {
               base.Dispose(false);
            }
         }
      }
   }

   #endregion

   #region MediaEvent wrappers

   public partial class EventConverter
   {
   }


   public partial class MediaEvent : Wrapper 
   {
      protected unsafe NativeMediaEvent*  _native;

      public unsafe MediaEvent()
      {
         // Same holder pattern, typed as NativeMediaEvent.
         NativeMediaEvent* holder = (NativeMediaEvent*)Module1.@new(4u);
         _native = holder != null ? Module1.InitMediaEventPtrHolder(holder, null, 0) : null;
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            try
            {
               Release();
            }
            finally
            {
               base.Dispose(true);
            }
         }
         else
         {
            try
            {
               Release();
            }
            finally
            {
               base.Dispose(false);
            }
         }
      }
   }
   #endregion


   #region FfmpegDecoder

   /// <summary>
   /// Media object with fixed identifier strings; it declares no constructor, so MediaObject's
   /// constructor allocates its holder.
   /// </summary>
   public class FfmpegDecoder : MediaObject
   {
      /// <summary>
      /// Identifier and parameter-key strings, held as static readonly fields.
      /// </summary>
      public static readonly string Name = "Mpf_FfmpegDecoder";
      public static readonly string CodecParam = "Codec";
      public static readonly string IFrameOnlyParam = "IFrameOnly";

      /// <summary>
      /// With disposing true, Release runs here and then MediaObject.Dispose(true) calls Release
      /// again; with false it goes straight to MediaObject.Dispose(false), which calls Release
      /// itself.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            try
            {
               Release();
            }
            finally
            {
               base.Dispose(true);
            }
         }
         else
         {
            base.Dispose(false);
         }
      }
   }

   #endregion
   #region Renderer wrappers

   public partial class Renderer : Wrapper 
   {
      protected unsafe NativeRenderer*  _native;

      public unsafe Renderer()
      {
         // Same holder pattern, typed as NativeRenderer.
         NativeRenderer* holder = (NativeRenderer*)Module1.@new(4u);
         _native = holder != null ? Module1.InitRendererPtrHolder(holder, null, 0) : null;
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            try
            {
               Release();
            }
            finally
            {
               base.Dispose(true);
            }
         }
         else
         {
            try
            {
               Release();
            }
            finally
            {
               base.Dispose(false);
            }
         }
      }
   }

   #endregion

   #region Framework wrappers

   public sealed partial class Framework : Wrapper, IFactory
   {
      private string                _libraryName;
      private string                _pluginDirectory;
      private unsafe NativeFramework* _framework;
      private bool                  _isInit;
      private unsafe IntPtr         _library;

      public unsafe Framework()
      {
         // Defaults for the library file name and plugin folder; both can be replaced through
         // LibraryName and PluginDirectory.
         _libraryName = "MPF.dll";
         _pluginDirectory = "Plugins";
         NativeFramework* holder = (NativeFramework*)Module1.@new(4u);
         _framework = holder != null ? Module1.InitFrameworkPtrHolder(holder, null, 0) : null;
         // Starts false; IsInitialized exposes it with a getter only.
         _isInit  = false;
      }

      public String LibraryName
      {
         get { return _libraryName; }
         set { _libraryName = value; }
      }

      public string PluginDirectory
      {
         get { return _pluginDirectory; }
         set { _pluginDirectory = value; }
      }

      public bool IsInitialized
      {
         get { return _isInit; }
      }

      /// <summary>
      /// Sealed because the class is sealed; same Release-then-base sequence as the other wrappers.
      /// </summary>
      protected sealed override void Dispose(bool disposing)
      {
         if (disposing)
         {
            try
            {
               Release();
            }
            finally
            {
               base.Dispose(true);
            }
         }
         else
         {
            try
            {
               Release();
            }
            finally
            {
               base.Dispose(false);
            }
         }
      }
   }

   #endregion

   #region Link wrappers

   public partial class Link : Wrapper
   {
      protected unsafe NativeLink* _link;

      public unsafe Link()
      {
         // Same holder pattern, typed as NativeLink.
         NativeLink* holder = (NativeLink*)Module1.@new(4u);
         _link = holder != null ? Module1.InitLinkPtrHolder(holder, null, 0) : null;
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            try
            {
               Release();
            }
            finally
            {
               base.Dispose(true);
            }
         }
         else
         {
            try
            {
               Release();
            }
            finally
            {
               base.Dispose(false);
            }
         }
      }
   }


   #endregion

   #region MediaType marshalling
   /// <summary>
   /// Same class/subclass shape as DeviceType; marshal_context.MarshalMediaType turns it into a
   /// native MPF._MEDIA_TYPE pointer.
   /// </summary>
   public class MediaType
   {
      public MediaClass     Class;
      public MediaSubclass  Subclass;
   }

   #endregion
}
