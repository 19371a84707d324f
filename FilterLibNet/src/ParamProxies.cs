/*
 * Lays out native parameter holders and the eight-byte records that point at them. Each proxy
 * struct wraps one value of its kind in place. Every record names only offset 4, where it keeps a
 * proxy's address as a 32-bit int, so reading a value means going from the record through that int
 * to the proxy.
 */
using System.Runtime.InteropServices;

namespace FilterLibNet
{
    /// <summary>
    /// Native objects that each hold one filter parameter's value. The closures below keep the
    /// address of one of them, as a 32-bit int, at offset 4.
    /// </summary>
    internal struct int_param_proxy
    {
        internal int value;
    }

    internal struct float_param_proxy
    {
        internal float value;
    }

    internal struct bool_param_proxy
    {
        internal bool value;
    }

    /// <summary>
    /// The selected entry of a list parameter, a string.
    /// </summary>
    internal struct list_param_proxy
    {
        /// <summary>
        /// Held by value, so this proxy is as large as the string type, and copying the proxy
        /// copies the string's bytes.
        /// </summary>
        internal std.basic_string value;
    }

    /// <summary>
    /// Has no fields, like the struct below, so code can only hold pointers to it and never reads
    /// its contents.
    /// </summary>
    internal struct NativeFilterKernelCPU
    {
    }

    internal struct NativeFilterKernelD3D11
    {
    }
}

namespace FilterLibNet.float_param.__l2
{
    /// <summary>
    /// Size reserves bytes 0 to 3 with no field, so only the attribute fixes the layout; dropping
    /// Size or moving the offset would read the address from the wrong bytes.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 8)]
    internal struct getter { [FieldOffset(4)] internal int proxy; }

    [StructLayout(LayoutKind.Explicit, Size = 8)]
    internal struct setter { [FieldOffset(4)] internal int proxy; }
}

namespace FilterLibNet.bool_param.__l2
{
    [StructLayout(LayoutKind.Explicit, Size = 8)]
    internal struct getter { [FieldOffset(4)] internal int proxy; }

    [StructLayout(LayoutKind.Explicit, Size = 8)]
    internal struct setter { [FieldOffset(4)] internal int proxy; }
}

namespace FilterLibNet.list_param.__l2
{
    [StructLayout(LayoutKind.Explicit, Size = 8)]
    internal struct getter { [FieldOffset(4)] internal int proxy; }

    [StructLayout(LayoutKind.Explicit, Size = 8)]
    internal struct setter { [FieldOffset(4)] internal int proxy; }
}

namespace FilterLibNet.int_param.__l2
{
    [StructLayout(LayoutKind.Explicit, Size = 8)]
    internal struct getter { [FieldOffset(4)] internal int proxy; }

    [StructLayout(LayoutKind.Explicit, Size = 8)]
    internal struct setter { [FieldOffset(4)] internal int proxy; }
}

namespace FilterLibNet.m.__l2
{
    /// <summary>
    /// Same 8-byte layout as the getters and setters above, with the address at offset 4.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 8)]
    internal struct dx { [FieldOffset(4)] internal int proxy; }

    [StructLayout(LayoutKind.Explicit, Size = 8)]
    internal struct dy { [FieldOffset(4)] internal int proxy; }
}

namespace FilterLibNet.o.__l2
{
    [StructLayout(LayoutKind.Explicit, Size = 8)]
    internal struct dz { [FieldOffset(4)] internal int proxy; }

    [StructLayout(LayoutKind.Explicit, Size = 8)]
    internal struct ea { [FieldOffset(4)] internal int proxy; }
}
