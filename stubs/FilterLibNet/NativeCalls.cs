// Stand-in for the native calls of the mixed C++/.NET filter assembly: the C runtime's memmove and
// operator delete, the deleters of the parameter proxies, the release of a reference-count block,
// the member tear-down of a filter_factory, the range destroyers of the backout guards and the
// string copy. Pointers are passed as 32-bit ints, as the module keeps them.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace FilterLibNet
{
    internal partial class Module1
    {
        [DllImport("msvcrt.dll", EntryPoint = "memmove", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static unsafe extern void* memmove_native(void* dest, void* src, UIntPtr count);

        internal static unsafe void* memmove(void* dest, void* src, uint count)
        {
            return memmove_native(dest, src, (UIntPtr)count);
        }

        internal static unsafe void delete(void* p, uint size)
        {
            Marshal.FreeHGlobal((IntPtr)p);
        }

        internal static unsafe void DeleteListProxy(std.default_delete_list_param_proxy* deleter, int proxy)
        {
            delete((void*)proxy, (uint)sizeof(list_param_proxy));
        }

        internal static unsafe void DeleteBoolProxy(std.default_delete_bool_param_proxy* deleter, int proxy)
        {
            delete((void*)proxy, (uint)sizeof(bool_param_proxy));
        }

        internal static unsafe void DeleteFloatProxy(std.default_delete_float_param_proxy* deleter, int proxy)
        {
            delete((void*)proxy, (uint)sizeof(float_param_proxy));
        }

        internal static unsafe void DeleteIntProxy(std.default_delete_int_param_proxy* deleter, int proxy)
        {
            delete((void*)proxy, (uint)sizeof(int_param_proxy));
        }

        /// <summary>
        /// A count block holds its vtable at 0, the use count at 4 and the weak count at 8. The
        /// block is freed when both reach zero.
        /// </summary>
        internal static unsafe void ReleaseCountBlock(uint counter)
        {
            int* counts = (int*)counter;
            if (Interlocked.Decrement(ref counts[1]) == 0 && Interlocked.Decrement(ref counts[2]) == 0)
            {
                delete(counts, 12u);
            }
        }

        /// <summary>
        /// The member is a shared pointer, torn down in place as Module1 tears one down.
        /// </summary>
        internal static unsafe void DestroyMember(std.wy* member)
        {
            DeletingDestructor((std.shared_ptr*)member, 0u);
        }

        internal static unsafe void DestroyIntProxyRange(int first, int last, int allocator)
        {
            for (; first != last; first += 4) DeletingDestructor((std.unique_ptr_int_param_proxy*)first, 0u);
        }

        internal static unsafe void DestroyFloatProxyRange(int first, int last, int allocator)
        {
            for (; first != last; first += 4) DeletingDestructor((std.unique_ptr_float_param_proxy*)first, 0u);
        }

        internal static unsafe void DestroyBoolProxyRange(int first, int last, int allocator)
        {
            for (; first != last; first += 4) DeletingDestructor((std.unique_ptr_bool_param_proxy*)first, 0u);
        }

        internal static unsafe void DestroyListProxyRange(int first, int last, int allocator)
        {
            for (; first != last; first += 4) DeletingDestructor((std.unique_ptr_list_param_proxy*)first, 0u);
        }

        internal static unsafe void DestroySharedPtrRange(int first, int last, int allocator)
        {
            for (; first != last; first += 8) DeletingDestructor((std.shared_ptr*)first, 0u);
        }

        internal static unsafe void ConstructString(int dest, std.basic_string* value)
        {
            *(std.basic_string*)dest = *value;
        }
    }
}
