namespace FilterLibNet
{
    /// <summary>
    /// Set and get of the parameter proxies. Each proxy is passed as the 32-bit int that the
    /// closures capture at offset 4.
    /// </summary>
    internal partial class Module1
    {
        internal static unsafe void bup(int proxy, int value)
        {
            ((int_param_proxy*)proxy)->value = value;
        }

        internal static unsafe int buq(int proxy)
        {
            return ((int_param_proxy*)proxy)->value;
        }

        internal static unsafe void bun(int proxy, float value)
        {
            ((float_param_proxy*)proxy)->value = value;
        }

        internal static unsafe float buo(int proxy)
        {
            return ((float_param_proxy*)proxy)->value;
        }

        internal static unsafe void bul(int proxy, bool value)
        {
            ((bool_param_proxy*)proxy)->value = value;
        }

        internal static unsafe bool bum(int proxy)
        {
            return ((bool_param_proxy*)proxy)->value;
        }

        internal static unsafe void dmr(FilterLibNet.j.__l2.ei* closure, std.gr* value)
        {
            ((list_param_proxy*)closure->proxy)->value = *value;
        }
    }
}
