/*
 * Exercises Module1's native helpers from managed code through raw pointers: buffer copies and
 * moves, iterator arithmetic, a backout guard for emplaced strings, a shared slot's deleting
 * destructor, parameter setter and getter closures, and the module's load and unload flags. Tests
 * whose structures store addresses in int fields take memory from LowPage so those addresses fit
 * in 32 bits; the others use fixed arrays or stackalloc buffers. The load test changes Module1's
 * static flags step by step, so each step's assertions depend on the state the step before it
 * left.
 */
using System;
using System.Runtime.InteropServices;
using CrtImplementationDetails;
using FilterLibNet;
using Xunit;

namespace Tests
{
    public unsafe class Module1Tests
    {
        /// <summary>
        /// Bound to the C library so a page can be mapped at a chosen address hint; these tests
        /// therefore need a platform with a libc.
        /// </summary>
        [DllImport("libc")]
        private static extern IntPtr mmap(IntPtr addr, UIntPtr length, int prot, int flags, int fd, IntPtr offset);

        /// <summary>
        /// A zeroed page below 2 GiB, so that the module's 32-bit ints hold its address. Never freed.
        /// </summary>
        private static byte* LowPage()
        {
            // Tries hints 16 MiB apart, from 256 MiB up to just under 2 GiB; the kernel may ignore
            // a hint, so the returned address is what gets checked.
            for (long hint = 0x10000000; hint < 0x80000000L; hint += 0x1000000)
            {
                long p = (long)mmap((IntPtr)hint, (UIntPtr)4096u, 3 /* read, write */, 0x22 /* private, anonymous */, -1, IntPtr.Zero);
                // A failed map returns -1, and a granted page can still lie above 2 GiB; both fail
                // this range test and the next hint is tried, leaving any page above the limit
                // mapped.
                if (p > 0 && p < 0x80000000L) return (byte*)p;
            }
            throw new OutOfMemoryException("no page below 2 GiB");
        }

        [Fact]
        public void RawCopiesMoveBytesAndReturnTheEnd()
        {
            float[] src = { 1, 2, 3, 4 };
            float[] dst = new float[4];
            fixed (float* s = src)
            fixed (float* d = dst)
            {
                // Copying three floats returns d + 3, one past the last element written, and
                // leaves dst[3] untouched.
                Assert.True(Module1.CopyTrivial(s, s + 3, d) == d + 3);
                Assert.Equal(new float[] { 1, 2, 3, 0 }, dst);
                // Source and destination overlap here, and the expected {1, 1, 2, 3} shows the
                // overlap was handled; copying front to back would give {1, 1, 1, 1}. The result
                // is the destination end, s + 4.
                Assert.True(Module1.UninitializedMove(s, s + 3, s + 1, null, default, default) == s + 4);
                Assert.Equal(new float[] { 1, 1, 2, 3 }, src);
                // An empty range writes nothing and returns the destination unchanged.
                Assert.True(Module1.CopyTrivial(s, s, d) == d);
            }
        }

        [Fact]
        public void IteratorHelpersWorkOnStoredPointers()
        {
            // The helpers work in elements: 0x1010 - 0x1000 is 16 bytes, which is 4 floats, and
            // swapping the arguments gives -4.
            float* first = (float*)0x1000, last = (float*)0x1010;
            Assert.Equal(4, Module1.IteratorDistance(&first, &last, default));
            Assert.Equal(-4, Module1.IteratorDistance(&last, &first, default));
            float* it = null;
            Module1.SeekIterator(&it, last);
            // Only the low 32 bits of the stored pointer are read, and they hold 0x1010 in full.
            Assert.Equal(0x1010, *(int*)&it);

            Guid guid = Guid.NewGuid();
            fixed (byte* bytes = guid.ToByteArray())
            {
                // Reading the raw bytes from Guid.ToByteArray must give back the same Guid.
                Assert.Equal(guid, Module1.ToGuid((_GUID*)bytes));
            }
        }

        [Fact]
        public void BackoutGuardCoversEmplacedStringsUntilReleased()
        {
            byte* page = LowPage();
            std._Uninitialized_backout_basic_string guard;
            // The destination lives in the low page so its address fits the guard's int fields.
            std.basic_string* dest = (std.basic_string*)page;
            Module1.InitBackout(&guard, dest, null);
            byte* value = stackalloc byte[24];
            // Bytes 1 to 24 make every byte of the 24-byte string distinct, so a shifted or
            // partial copy fails the check below.
            for (int i = 0; i < 24; i++) value[i] = (byte)(i + 1);

            Module1.EmplaceBack(&guard, (std.basic_string*)value);
            // After one emplace, the guard's first int still holds the start and its second int
            // the end, one 24-byte string further on.
            Assert.Equal((int)dest, *(int*)&guard);
            Assert.Equal((int)dest + 24, *((int*)&guard + 1));
            for (int i = 0; i < 24; i++) Assert.Equal(value[i], page[i]);

            // Release hands back the end of the constructed range, and afterwards the guard's two
            // fields are equal.
            Assert.Equal((int)dest + 24, (int)Module1.ReleaseBackout(&guard));
            Assert.Equal(*((int*)&guard + 1), *(int*)&guard);
        }

        [Fact]
        public void DeletingDestructorReleasesContentsAndFreesOnFlag()
        {
            // A shared slot whose count block has two uses: tear-down without bit 0 releases one.
            byte* page = LowPage();
            int* block = (int*)page;
            // block[1] is the count that the call lowers from 2 to 1.
            block[1] = 2;
            block[2] = 1;
            int* slot = (int*)(page + 16);
            // The slot's second int points at the block, and its first stays zero from the fresh
            // page; the 32-bit store works only because the page is below 2 GiB.
            slot[1] = (int)block;
            // With flag 0 the slot is not freed, and the call returns the slot's own address.
            Assert.True(Module1.DeletingDestructor((std.shared_ptr*)slot, 0u) == slot);
            Assert.Equal(1, block[1]);

            // An empty slot skips the release; bit 0 frees the object, so its block is handed out again.
            // The first round only compiles the path.
            IntPtr self = IntPtr.Zero, next = IntPtr.Zero;
            for (int round = 0; round < 2; round++)
            {
                self = Marshal.AllocHGlobal(8);
                *(long*)self = 0;
                Module1.DeletingDestructor((std.shared_ptr*)self, 1u);
                next = Marshal.AllocHGlobal(8);
                // The final assert holds only if the next 8-byte allocation gets back self's
                // block, which shows that the deleting call released it.
                Marshal.FreeHGlobal(next);
            }
            Assert.Equal(self, next);
        }

        [Fact]
        public void ParameterClosuresSetThenGetTheProxyValue()
        {
            byte* page = LowPage();
            // Each setter and getter pair shares one proxy address, so the getter reads what the
            // setter stored; the int, float, bool and list values get separate offsets in the
            // page.
            var setInt = new FilterLibNet.int_param.__l2.setter { proxy = (int)page };
            var getInt = new FilterLibNet.int_param.__l2.getter { proxy = (int)page };
            int i = 7;
            // Each of the three call paths gets a new value, so a path that wrote nothing would
            // leave the previous value and fail.
            Module1.InvokeLambda(&setInt, &i);
            Assert.Equal(7, Module1.InvokeLambda(&getInt));
            i = 8;
            Module1.InvokeTarget(&setInt, &i);
            Assert.Equal(8, Module1.InvokeTarget(&getInt));
            i = 9;
            Module1.DoCall(&setInt, &i);
            Assert.Equal(9, Module1.DoCall(&getInt));

            var setFloat = new FilterLibNet.float_param.__l2.setter { proxy = (int)(page + 8) };
            var getFloat = new FilterLibNet.float_param.__l2.getter { proxy = (int)(page + 8) };
            float f = 1.5f;
            Module1.InvokeLambda(&setFloat, &f);
            Assert.Equal(1.5f, Module1.InvokeLambda(&getFloat));
            f = 2.5f;
            Module1.InvokeTarget(&setFloat, &f);
            Assert.Equal(2.5f, Module1.InvokeTarget(&getFloat));
            f = 3.5f;
            Module1.DoCall(&setFloat, &f);
            Assert.Equal(3.5f, Module1.DoCall(&getFloat));

            var setBool = new FilterLibNet.bool_param.__l2.setter { proxy = (int)(page + 16) };
            var getBool = new FilterLibNet.bool_param.__l2.getter { proxy = (int)(page + 16) };
            bool flag = true;
            Module1.InvokeLambda(&setBool, &flag);
            Assert.True(Module1.InvokeLambda(&getBool));
            flag = false;
            Module1.InvokeTarget(&setBool, &flag);
            Assert.False(Module1.InvokeTarget(&getBool));
            flag = true;
            Module1.DoCall(&setBool, &flag);
            Assert.True(Module1.DoCall(&getBool));

            var setList = new FilterLibNet.list_param.__l2.setter { proxy = (int)(page + 32) };
            // A 24-byte entry with marked first and last bytes shows that the whole entry lands at
            // page + 32 through page + 55.
            byte* entry = stackalloc byte[24];
            entry[0] = 42;
            entry[23] = 43;
            Module1.InvokeLambda(&setList, (std.basic_string*)entry);
            Assert.Equal(42, page[32]);
            Assert.Equal(43, page[55]);
            entry[0] = 44;
            Module1.InvokeTarget(&setList, (std.basic_string*)entry);
            Assert.Equal(44, page[32]);
        }

        [Fact]
        public void ModuleLoadsAndUnloadsThroughItsFlags()
        {
            // The static constructor ran the load steps in the default domain.
            Assert.True(Module1.GetStartedFlag());
            Assert.Equal(1, Module1.Initialized);
            Assert.False(Module1.NeedsInitialization());

            // NeedsInitialization turns true when the per-process flag is cleared, and again when
            // that flag is set but native state is both not initialized and marked uninitialized.
            Module1.InitializedPerProcess = false;
            Assert.True(Module1.NeedsInitialization());
            Module1.InitializedPerProcess = true;
            Module1.InitializedNative = false;
            Module1.__scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
            Assert.True(Module1.NeedsInitialization());

            // _cexit and the state reset run only while InitializedNativeFromCCTOR is set.
            Module1.InitializedNative = true;
            Module1.InitializedNativeFromCCTOR = false;
            Module1.__scrt_current_native_startup_state = __scrt_native_startup_state.initialized;
            // Without the flag the callback still returns 0 and clears InitializedPerProcess and
            // InitializedNative, but the startup state stays initialized.
            Assert.Equal(0, Module1.NativeExitCallback(null));
            Assert.Equal(__scrt_native_startup_state.initialized, Module1.__scrt_current_native_startup_state);
            Assert.False(Module1.InitializedPerProcess || Module1.InitializedNative);
            Module1.InitializedNativeFromCCTOR = true;
            // With the flag set, the startup state goes back to uninitialized and the flag itself
            // is cleared.
            Module1.NativeExitCallback(null);
            Assert.Equal(__scrt_native_startup_state.uninitialized, Module1.__scrt_current_native_startup_state);
            Assert.False(Module1.InitializedNativeFromCCTOR);

            // OnDomainUnload: nothing while Initialized is 0, then once until Uninitialized is
            // reset; the last domain runs the native exit.
            Module1.DomainCount = 2;
            Module1.Initialized = 0;
            Module1.OnDomainUnload(null, EventArgs.Empty);
            Assert.Equal(2, Module1.DomainCount);
            Module1.Initialized = 1;
            // Two unloads in a row lower DomainCount from 2 to 1 only once.
            Module1.OnDomainUnload(null, EventArgs.Empty);
            Module1.OnDomainUnload(null, EventArgs.Empty);
            Assert.Equal(1, Module1.DomainCount);
            Module1.ResetUninitialized();
            Module1.InitializedNative = true;
            // With one domain left, this unload drops the count to 0 and clears InitializedNative.
            Module1.OnDomainUnload(null, EventArgs.Empty);
            Assert.Equal(0, Module1.DomainCount);
            Assert.False(Module1.InitializedNative);

            // CleanupAfterFailure takes the same steps without the gate and returns.
            Module1.DomainCount = 1;
            Module1.InitializedNative = true;
            Module1.CleanupAfterFailure(null, new Exception("load"));
            Assert.Equal(0, Module1.DomainCount);
            Assert.False(Module1.InitializedNative);

            Exception inner = new Exception("first"), nested = new Exception("second");
            // The thrown exception keeps both: the first as InnerException and the second as
            // NestedException.
            var ex = Assert.Throws<ModuleLoadExceptionHandlerException>(() => Module1.ThrowNestedModuleLoadException(inner, nested));
            Assert.Same(inner, ex.InnerException);
            Assert.Same(nested, ex.NestedException);
        }
    }
}
