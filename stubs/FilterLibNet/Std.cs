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
    internal struct gr { }

    internal struct _One_then_variadic_args_t { }
    internal struct _Really_trivial_ptr_iterator_tag { }
    internal struct _Ref_count_base { }
    internal struct ek { }
    internal struct fe { }
    internal struct iz { }
    internal struct ja { }
    internal struct jc { }
    internal struct je { }
    internal struct jg { }
    internal struct ji { }
    internal struct kn { }
    internal struct mi { }
    internal struct ob { }
    internal struct oe { }
    internal struct og { }
    internal struct oi { }
    internal struct ok { }
    internal struct om { }
    internal struct op { }
    internal struct os { }
    internal struct ou { }
    internal struct ow { }
    internal struct qn { }
    internal struct qs { }
    internal struct qu { }
    internal struct random_access_iterator_tag { }
    internal struct rf { }
    internal struct rg { }
    internal struct rh { }
    internal struct ri { }
    internal struct su { }
    internal struct sv { }
    internal struct sw { }
    internal struct sx { }
    internal struct sy { }
    internal struct sz { }
    internal struct ta { }
    internal struct tb { }
    internal struct wy { }
    internal struct xd { }
    internal struct yd { }
    internal struct ye { }
    internal struct yf { }
    internal struct yg { }
    internal struct yj { }
    internal struct yk { }
    internal struct yl { }
    internal struct ym { }
    internal struct yn { }
    internal struct yo { }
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
