/*
 * Reads and writes the value field of each parameter proxy kind by casting the passed int straight
 * to a pointer to that kind's proxy struct, so each setter and getter must be given the address of
 * a proxy of its own kind.
 */
namespace FilterLibNet
{
    /// <summary>
    /// Set and get of the parameter proxies. Each proxy is passed as the 32-bit int that the
    /// closures capture at offset 4.
    /// </summary>
    internal partial class Module1
    {
        internal static unsafe void SetIntValue(int proxy, int value)
        {
            ((int_param_proxy*)proxy)->value = value;
        }

        internal static unsafe int GetIntValue(int proxy)
        {
            return ((int_param_proxy*)proxy)->value;
        }

        internal static unsafe void SetFloatValue(int proxy, float value)
        {
            ((float_param_proxy*)proxy)->value = value;
        }

        internal static unsafe float GetFloatValue(int proxy)
        {
            return ((float_param_proxy*)proxy)->value;
        }

        internal static unsafe void SetBoolValue(int proxy, bool value)
        {
            ((bool_param_proxy*)proxy)->value = value;
        }

        internal static unsafe bool GetBoolValue(int proxy)
        {
            return ((bool_param_proxy*)proxy)->value;
        }

        /// <summary>
        /// Unlike the scalar setters, this one takes the closure itself and reads the proxy from
        /// its proxy field; the assignment copies the 24-byte string struct bit for bit.
        /// </summary>
        internal static unsafe void SetListValue(FilterLibNet.list_param.__l2.setter* closure, std.basic_string* value)
        {
            ((list_param_proxy*)closure->proxy)->value = *value;
        }
    }
}
