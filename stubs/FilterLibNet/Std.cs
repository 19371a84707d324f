// Stand-in for the C++ standard library types and the native filter library's types that the
// module's code uses as pointer targets and tags. They are opaque: the code reads them only
// through raw offsets, so only a size that the code relies on is given.
using System.Runtime.InteropServices;

namespace std
{
    /// <summary>
    /// A string, 24 bytes as the code's element stride; copied as a whole.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct basic_string { }

    internal struct _Compressed_pair_bool_param_proxy { }
    internal struct _Compressed_pair_float_param_proxy { }
    internal struct _Compressed_pair_int_param_proxy { }
    internal struct _Compressed_pair_list_param_proxy { }
    internal struct _One_then_variadic_args_t { }
    internal struct _Ptr_base_buffer_handle { }
    internal struct _Really_trivial_ptr_iterator_tag { }
    internal struct _Ref_count_base { }
    internal struct _Uninitialized_backout_basic_string { }
    internal struct _Uninitialized_backout_shared_ptr { }
    internal struct _Uninitialized_backout_unique_ptr_bool_param_proxy { }
    internal struct _Uninitialized_backout_unique_ptr_float_param_proxy { }
    internal struct _Uninitialized_backout_unique_ptr_int_param_proxy { }
    internal struct _Uninitialized_backout_unique_ptr_list_param_proxy { }
    internal struct allocator_basic_string { }
    internal struct allocator_filter_factory { }
    internal struct allocator_float { }
    internal struct allocator_image_type { }
    internal struct allocator_shared_ptr { }
    internal struct allocator_unique_ptr_bool_param_proxy { }
    internal struct allocator_unique_ptr_float_param_proxy { }
    internal struct allocator_unique_ptr_int_param_proxy { }
    internal struct allocator_unique_ptr_list_param_proxy { }
    internal struct default_delete_bool_param_proxy { }
    internal struct default_delete_float_param_proxy { }
    internal struct default_delete_int_param_proxy { }
    internal struct default_delete_list_param_proxy { }
    internal struct false_type { }
    internal struct random_access_iterator_tag { }

    /// <summary>
    /// A shared pointer: the object pointer at 0, its count block at 4. The code never names the
    /// object's type.
    /// </summary>
    internal struct shared_ptr { }

    internal struct shared_ptr_NativeFilterKernelCPU { }
    internal struct shared_ptr_NativeFilterKernelD3D11 { }
    internal struct shared_ptr_buffer_handle { }
    internal struct su { }
    internal struct sv { }
    internal struct sw { }
    internal struct sx { }
    internal struct sy { }
    internal struct sz { }
    internal struct ta { }
    internal struct tb { }
    internal struct true_type { }
    internal struct unique_ptr_bool_param_proxy { }
    internal struct unique_ptr_float_param_proxy { }
    internal struct unique_ptr_int_param_proxy { }
    internal struct unique_ptr_list_param_proxy { }
    internal struct wy { }
    internal struct yd { }
    internal struct ye { }
    internal struct yf { }
    internal struct yg { }
}

namespace brarerix.filter
{
    internal struct filter_factory { }
}

namespace brarerix.filter.@base
{
    internal struct image_type { }
    internal struct filter_handle { }
    internal struct buffer_handle { }
}
