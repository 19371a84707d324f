// Stand-in for the C++/CLI runtime that a mixed C++/.NET assembly carries: the load exceptions,
// the module uninitializer, the module's runtime state and the C runtime's exit calls, and the
// module's start (its static constructor). This image has no native initialisers or exit
// functions of its own, so the native startup only records its state and the exit calls have
// nothing to run.
using System;
using System.Runtime.InteropServices;
using System.Threading;
using CrtImplementationDetails;

namespace CrtImplementationDetails
{
    internal class ModuleLoadException : Exception
    {
        internal ModuleLoadException(string message) : base(message)
        {
        }

        internal ModuleLoadException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        internal ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException)
            : base(message, innerException)
        {
            NestedException = nestedException;
        }

        internal Exception NestedException { get; }
    }

    internal sealed class ModuleUninitializer
    {
        internal static readonly ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

        /// <summary>
        /// Runs the handler when the domain unloads or the process exits.
        /// </summary>
        internal void AddHandler(EventHandler handler)
        {
            AppDomain.CurrentDomain.DomainUnload += handler;
            AppDomain.CurrentDomain.ProcessExit += handler;
        }
    }

    /// <summary>
    /// The gcroot that holds the current step's message, as a GC handle to the string.
    /// </summary>
    internal struct gcroot
    {
        internal IntPtr message;
    }

    internal struct LanguageSupport
    {
        internal gcroot step;
    }

    internal enum Progress
    {
        NotStarted
    }

    internal enum __scrt_native_startup_state
    {
        uninitialized,
        initialized
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct _GUID
    {
    }
}

namespace FilterLibNet
{
    internal partial class Module1
    {
        internal static Progress bjd, bjg, bjm, bjp;
        internal static int Uninitialized, DomainCount, Initialized;
        internal static bool Started, InitializedPerProcess, InitializedNativeFromCCTOR, bjo, InitializedNative;
        internal static uint __scrt_native_dllmain_reason = uint.MaxValue;
        internal static __scrt_native_startup_state __scrt_current_native_startup_state;

        /// <summary>
        /// The module's start: counts this domain, runs the load steps and marks the module
        /// initialised. A failed step is cleaned up and reported with that step's message.
        /// </summary>
        static unsafe Module1()
        {
            LanguageSupport languageSupport;
            Construct(&languageSupport);
            try
            {
                Interlocked.Increment(ref DomainCount);
                InitializeDefaultDomain(&languageSupport);
                RegisterUnloadEvents(&languageSupport);
                Started = true;
                Initialized = 1;
            }
            catch (Exception ex)
            {
                string message = (string)GCHandle.FromIntPtr(languageSupport.step.message).Target;
                CleanupAfterFailure(&languageSupport, ex);
                ThrowModuleLoadException(message, ex);
            }
            finally
            {
                Destruct(&languageSupport);
            }
        }

        /// <summary>
        /// True in the default domain, which runs the per-process startup.
        /// </summary>
        internal static bool HasPerProcess()
        {
            return AppDomain.CurrentDomain.IsDefaultAppDomain();
        }

        /// <summary>
        /// True: this image has a native part.
        /// </summary>
        internal static bool HasNative()
        {
            return true;
        }

        /// <summary>
        /// The native startup of the default domain.
        /// </summary>
        internal static void RunNativeStartup()
        {
            if (NeedsInitialization())
            {
                __scrt_current_native_startup_state = __scrt_native_startup_state.initialized;
                InitializedPerProcess = HasPerProcess();
                InitializedNativeFromCCTOR = true;
                InitializedNative = true;
            }
        }

        /// <summary>
        /// The native exit, once the last domain has gone.
        /// </summary>
        internal static unsafe void RunNativeExit()
        {
            NativeExitCallback(null);
        }

        internal static unsafe void ConstructMessage(gcroot* self)
        {
            self->message = GCHandle.ToIntPtr(GCHandle.Alloc(null));
        }

        internal static unsafe void SetMessage(gcroot* self, string message)
        {
            GCHandle handle = GCHandle.FromIntPtr(self->message);
            handle.Target = message;
        }

        internal static unsafe void DestructMessage(gcroot* self)
        {
            GCHandle.FromIntPtr(self->message).Free();
        }

        internal static void _app_exit_callback()
        {
        }

        internal static void _exit_callback()
        {
        }

        internal static void _cexit()
        {
        }
    }
}
