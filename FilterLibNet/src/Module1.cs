/*
 * Provides the low-level helpers behind a native filter library's managed wrapper. These include
 * pointer-level container helpers for several element types, closure invokers that send int,
 * float, bool and list parameter reads and writes to native getters and setters, and the module
 * load and unload sequence. The container helpers treat every pointer as a 4-byte word, read and
 * written through int casts. A backout guard is three words (start, end, allocator): InitBackout
 * sets it up, EmplaceBack advances it for strings, and ReleaseBackout or DestroyBackout closes it.
 * The deleting destructors first release what the object holds, then free the object itself only
 * when bit 0 of flags is set. The load path records a failure message with SetMessage before a
 * load step, and the Initialized, Uninitialized and DomainCount statics gate unload work so the
 * app exit callback runs before native exit.
 */
using CrtImplementationDetails;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;

namespace FilterLibNet
{
    internal partial class Module1
    {
        /// <summary>
        /// Stores the raw address _UIt into the iterator slot _It as one 4-byte word, the same
        /// width IteratorDistance reads back. The overloads for the bool, float and int proxies,
        /// image_type and float do the same.
        /// </summary>
        internal static unsafe void SeekIterator(std.unique_ptr_list_param_proxy** _It, std.unique_ptr_list_param_proxy* _UIt)
        {
            *(int*)_It = (int)_UIt;
        }

        /// <summary>
        /// Copies the 4-byte pointer held in *value into the first word of self and returns self.
        /// tag and _Val1 are never read, so the pair holds only the pointer. The bool, float and
        /// int proxy overloads and the yd, ye, yf and yg overloads repeat this single-word store.
        /// </summary>
        internal static unsafe std._Compressed_pair_list_param_proxy* InitPointerPair(std._Compressed_pair_list_param_proxy* self, std._One_then_variadic_args_t tag, std.default_delete_list_param_proxy* _Val1, FilterLibNet.list_param_proxy** value)
        {
            *(int*)self = *(int*)value;
            return self;
        }

        /// <summary>
        /// The iterator already is a raw pointer, so ToRawPointer and RewrapIterator hand back
        /// their argument unchanged. RewrapIterator ignores offset in every overload.
        /// </summary>
        internal static unsafe std.unique_ptr_bool_param_proxy* ToRawPointer(std.unique_ptr_bool_param_proxy* _Ptr)
        {
            return _Ptr;
        }

        /// <summary>
        /// Reads both iterator slots as 4-byte addresses and turns their byte difference into a
        /// count of 4-byte steps. The category tag is not read, and every overload below uses the
        /// same formula.
        /// </summary>
        internal static unsafe int IteratorDistance(std.unique_ptr_bool_param_proxy** _First, std.unique_ptr_bool_param_proxy** _Last, std.random_access_iterator_tag category)
        {
            // Subtraction binds tighter than >>, so this is (last - first) >> 2. Example: first at
            // 0x1000 and last at 0x1018 gives 24 bytes, and 24 >> 2 is 6. The shift is arithmetic,
            // so a reversed pair gives a negative result: -8 >> 2 is -2.
            return *(int*)_Last - *(int*)_First >> 2;
        }

        internal static unsafe std.unique_ptr_bool_param_proxy* RewrapIterator(std.unique_ptr_bool_param_proxy* _Src, int offset)
        {
            return _Src;
        }

        /// <summary>
        /// Same one-word store as the list proxy SeekIterator, for bool proxy iterators.
        /// </summary>
        internal static unsafe void SeekIterator(std.unique_ptr_bool_param_proxy** _It, std.unique_ptr_bool_param_proxy* _UIt)
        {
            *(int*)_It = (int)_UIt;
        }

        /// <summary>
        /// Same as the list proxy version: only the pointer word is stored, and tag and _Val1 are
        /// ignored.
        /// </summary>
        internal static unsafe std._Compressed_pair_bool_param_proxy* InitPointerPair(std._Compressed_pair_bool_param_proxy* self, std._One_then_variadic_args_t tag, std.default_delete_bool_param_proxy* _Val1, FilterLibNet.bool_param_proxy** value)
        {
            *(int*)self = *(int*)value;
            return self;
        }

        internal static unsafe std.unique_ptr_float_param_proxy* ToRawPointer(std.unique_ptr_float_param_proxy* _Ptr)
        {
            return _Ptr;
        }

        internal static unsafe int IteratorDistance(std.unique_ptr_float_param_proxy** _First, std.unique_ptr_float_param_proxy** _Last, std.random_access_iterator_tag category)
        {
            return *(int*)_Last - *(int*)_First >> 2;
        }

        internal static unsafe std.unique_ptr_float_param_proxy* RewrapIterator(std.unique_ptr_float_param_proxy* _Src, int offset)
        {
            return _Src;
        }

        internal static unsafe void SeekIterator(std.unique_ptr_float_param_proxy** _It, std.unique_ptr_float_param_proxy* _UIt)
        {
            *(int*)_It = (int)_UIt;
        }

        internal static unsafe std._Compressed_pair_float_param_proxy* InitPointerPair(std._Compressed_pair_float_param_proxy* self, std._One_then_variadic_args_t tag, std.default_delete_float_param_proxy* _Val1, FilterLibNet.float_param_proxy** value)
        {
            *(int*)self = *(int*)value;
            return self;
        }

        internal static unsafe std.unique_ptr_int_param_proxy* ToRawPointer(std.unique_ptr_int_param_proxy* _Ptr)
        {
            return _Ptr;
        }

        internal static unsafe int IteratorDistance(std.unique_ptr_int_param_proxy** _First, std.unique_ptr_int_param_proxy** _Last, std.random_access_iterator_tag category)
        {
            return *(int*)_Last - *(int*)_First >> 2;
        }

        internal static unsafe std.unique_ptr_int_param_proxy* RewrapIterator(std.unique_ptr_int_param_proxy* _Src, int offset)
        {
            return _Src;
        }

        internal static unsafe void SeekIterator(std.unique_ptr_int_param_proxy** _It, std.unique_ptr_int_param_proxy* _UIt)
        {
            *(int*)_It = (int)_UIt;
        }

        internal static unsafe std._Compressed_pair_int_param_proxy* InitPointerPair(std._Compressed_pair_int_param_proxy* self, std._One_then_variadic_args_t tag, std.default_delete_int_param_proxy* _Val1, FilterLibNet.int_param_proxy** value)
        {
            *(int*)self = *(int*)value;
            return self;
        }

        internal static unsafe brarerix.filter.@base.image_type* ToRawPointer(brarerix.filter.@base.image_type* _Ptr)
        {
            return _Ptr;
        }

        internal static unsafe int IteratorDistance(brarerix.filter.@base.image_type** _First, brarerix.filter.@base.image_type** _Last, std.random_access_iterator_tag category)
        {
            return *(int*)_Last - *(int*)_First >> 2;
        }

        internal static unsafe brarerix.filter.@base.image_type* RewrapIterator(brarerix.filter.@base.image_type* _Src, int offset)
        {
            return _Src;
        }

        /// <summary>
        /// Returns self untouched. first and last are not inspected, so the tag object carries no
        /// data; only its type matters where it is passed on.
        /// </summary>
        internal static unsafe std._Really_trivial_ptr_iterator_tag* GetPtrCategory(std._Really_trivial_ptr_iterator_tag* self, brarerix.filter.@base.image_type** first, brarerix.filter.@base.image_type** last)
        {
            return self;
        }

        /// <summary>
        /// Moves a trivially copyable range with a single byte copy and returns _Dest advanced by
        /// the copied length, which is one past the last written element. allocator, category and
        /// trivial are not read.
        /// </summary>
        internal static unsafe brarerix.filter.@base.image_type* UninitializedMove(brarerix.filter.@base.image_type* _First, brarerix.filter.@base.image_type* _Last, brarerix.filter.@base.image_type* _Dest, std.allocator_image_type* allocator, std._Really_trivial_ptr_iterator_tag category, std.true_type trivial)
        {
            // _Last must not be below _First, because the byte difference is cast to uint before
            // memmove uses it.
            uint byteCount = (uint)((byte*)_Last - (byte*)_First);
            // memmove is used rather than a plain copy, so a destination that overlaps the source
            // still receives the original bytes.
            memmove(_Dest, _First, byteCount);
            return (brarerix.filter.@base.image_type*)((byte*)_Dest + byteCount);
        }

        internal static unsafe void SeekIterator(brarerix.filter.@base.image_type** _It, brarerix.filter.@base.image_type* _UIt)
        {
            *(int*)_It = (int)_UIt;
        }

        internal static unsafe float* ToRawPointer(float* _Ptr)
        {
            return _Ptr;
        }

        internal static unsafe int IteratorDistance(float** _First, float** _Last, std.random_access_iterator_tag category)
        {
            return *(int*)_Last - *(int*)_First >> 2;
        }

        internal static unsafe float* RewrapIterator(float* _Src, int offset)
        {
            return _Src;
        }

        internal static unsafe std._Really_trivial_ptr_iterator_tag* GetPtrCategory(std._Really_trivial_ptr_iterator_tag* self, float** first, float** last)
        {
            return self;
        }

        internal static unsafe float* UninitializedMove(float* _First, float* _Last, float* _Dest, std.allocator_float* allocator, std._Really_trivial_ptr_iterator_tag category, std.true_type trivial)
        {
            // Example: three 4-byte floats give byteCount 12, and the return value is _Dest + 12
            // bytes, three elements on. An empty range gives 0, copies nothing and returns _Dest.
            uint byteCount = (uint)((byte*)_Last - (byte*)_First);
            memmove(_Dest, _First, byteCount);
            return (float*)((byte*)_Dest + byteCount);
        }

        internal static unsafe void SeekIterator(float** _It, float* _UIt)
        {
            *(int*)_It = (int)_UIt;
        }

        /// <summary>
        /// ForwardArg, AddressOf and MoveArg overloads throughout return their pointer argument
        /// unchanged. They perform no copy and no check.
        /// </summary>
        internal static unsafe brarerix.filter.@base.filter_handle** ForwardArg(brarerix.filter.@base.filter_handle** _Arg)
        {
            return _Arg;
        }

        internal static unsafe void DestroyRange(brarerix.filter.filter_factory* _First, brarerix.filter.filter_factory* _Last, std.allocator_filter_factory* _Al, std.false_type trait)
        {
            // Walks the half-open range [_First, _Last) with a fixed stride of 56 bytes. This
            // matches the size freed in the filter_factory DeletingDestructor. Only the member at
            // offset 16 is passed to DestroyMember; the other bytes need no teardown here. _Last
            // must be _First plus a whole multiple of 56, or the != test never stops the loop. An
            // empty range does nothing.
            while (_First != _Last)
            {
                DestroyMember((std.wy*)((byte*)_First + 16));
                _First = (brarerix.filter.filter_factory*)((byte*)_First + 56);
            }
        }

        /// <summary>
        /// The address of a closure is the pointer already held, so each AddressOf overload returns
        /// its argument as is.
        /// </summary>
        internal static unsafe FilterLibNet.list_param.__l2.getter* AddressOf(FilterLibNet.list_param.__l2.getter* _Val)
        {
            return _Val;
        }

        internal static unsafe FilterLibNet.list_param.__l2.setter* AddressOf(FilterLibNet.list_param.__l2.setter* _Val)
        {
            return _Val;
        }

        internal static unsafe FilterLibNet.bool_param.__l2.getter* AddressOf(FilterLibNet.bool_param.__l2.getter* _Val)
        {
            return _Val;
        }

        internal static unsafe FilterLibNet.bool_param.__l2.setter* AddressOf(FilterLibNet.bool_param.__l2.setter* _Val)
        {
            return _Val;
        }

        internal static unsafe FilterLibNet.float_param.__l2.getter* AddressOf(FilterLibNet.float_param.__l2.getter* _Val)
        {
            return _Val;
        }

        internal static unsafe FilterLibNet.float_param.__l2.setter* AddressOf(FilterLibNet.float_param.__l2.setter* _Val)
        {
            return _Val;
        }

        internal static unsafe FilterLibNet.int_param.__l2.getter* AddressOf(FilterLibNet.int_param.__l2.getter* _Val)
        {
            return _Val;
        }

        internal static unsafe FilterLibNet.int_param.__l2.setter* AddressOf(FilterLibNet.int_param.__l2.setter* _Val)
        {
            return _Val;
        }

        internal static unsafe FilterLibNet.o.__l2.ea* AddressOf(FilterLibNet.o.__l2.ea* _Val)
        {
            return _Val;
        }

        /// <summary>
        /// Same single-word store as the proxy InitPointerPair overloads, here holding a
        /// buffer_handle pointer. _Val1 is not copied into the pair.
        /// </summary>
        internal static unsafe std.yd* InitPointerPair(std.yd* self, std._One_then_variadic_args_t tag, FilterLibNet.o.__l2.ea* _Val1, brarerix.filter.@base.buffer_handle** value)
        {
            *(int*)self = *(int*)value;
            return self;
        }

        internal static unsafe FilterLibNet.o.__l2.dz* AddressOf(FilterLibNet.o.__l2.dz* _Val)
        {
            return _Val;
        }

        internal static unsafe std.ye* InitPointerPair(std.ye* self, std._One_then_variadic_args_t tag, FilterLibNet.o.__l2.dz* _Val1, brarerix.filter.@base.buffer_handle** value)
        {
            *(int*)self = *(int*)value;
            return self;
        }

        internal static unsafe FilterLibNet.m.__l2.dy* AddressOf(FilterLibNet.m.__l2.dy* _Val)
        {
            return _Val;
        }

        internal static unsafe std.yf* InitPointerPair(std.yf* self, std._One_then_variadic_args_t tag, FilterLibNet.m.__l2.dy* _Val1, brarerix.filter.@base.buffer_handle** value)
        {
            *(int*)self = *(int*)value;
            return self;
        }

        internal static unsafe FilterLibNet.m.__l2.dx* AddressOf(FilterLibNet.m.__l2.dx* _Val)
        {
            return _Val;
        }

        internal static unsafe std.yg* InitPointerPair(std.yg* self, std._One_then_variadic_args_t tag, FilterLibNet.m.__l2.dx* _Val1, brarerix.filter.@base.buffer_handle** value)
        {
            *(int*)self = *(int*)value;
            return self;
        }

        internal static unsafe void* DeletingDestructor(std.unique_ptr_list_param_proxy* self, uint flags)
        {
            // The first 4 bytes hold a pointer. Zero means nothing was allocated, so
            // DeleteListProxy is skipped.
            int pointer = *(int*)self;
            if (pointer != 0)
            {
                DeleteListProxy((std.default_delete_list_param_proxy*)self, pointer);
            }

            // Bit 0 of flags asks for the 4-byte unique_ptr itself to be freed. With the bit
            // clear, only the owned proxy is released and the storage stays with the caller. self
            // is returned in both cases, so after a freeing call the returned address must not be
            // dereferenced.
            if ((flags & 1u) != 0u)
            {
                delete(self, 4u);
            }

            return self;
        }

        /// <summary>
        /// Same release-then-optional-free sequence as the list proxy version, using
        /// DeleteBoolProxy. The float and int overloads below differ only in which delete call
        /// releases the pointer.
        /// </summary>
        internal static unsafe void* DeletingDestructor(std.unique_ptr_bool_param_proxy* self, uint flags)
        {
            int pointer = *(int*)self;
            if (pointer != 0)
            {
                DeleteBoolProxy((std.default_delete_bool_param_proxy*)self, pointer);
            }

            if ((flags & 1u) != 0u)
            {
                delete(self, 4u);
            }

            return self;
        }

        internal static unsafe void* DeletingDestructor(std.unique_ptr_float_param_proxy* self, uint flags)
        {
            int pointer = *(int*)self;
            if (pointer != 0)
            {
                DeleteFloatProxy((std.default_delete_float_param_proxy*)self, pointer);
            }

            if ((flags & 1u) != 0u)
            {
                delete(self, 4u);
            }

            return self;
        }

        internal static unsafe void* DeletingDestructor(std.unique_ptr_int_param_proxy* self, uint flags)
        {
            int pointer = *(int*)self;
            if (pointer != 0)
            {
                DeleteIntProxy((std.default_delete_int_param_proxy*)self, pointer);
            }

            if ((flags & 1u) != 0u)
            {
                delete(self, 4u);
            }

            return self;
        }

        internal static unsafe void* DeletingDestructor(std.shared_ptr* self, uint flags)
        {
            // The value at offset 4 is passed to ReleaseCountBlock only when non-zero. With bit 0
            // of flags set, the whole 8-byte object is freed.
            uint counter = (uint)(*(int*)((byte*)self + 4));
            if (counter != 0u)
            {
                ReleaseCountBlock(counter);
            }

            if ((flags & 1u) != 0u)
            {
                delete(self, 8u);
            }

            return self;
        }

        /// <summary>
        /// The InitEmpty overloads return self without writing any byte, so the object keeps
        /// whatever its memory already held.
        /// </summary>
        internal static unsafe std.su* InitEmpty(std.su* self)
        {
            return self;
        }

        internal static unsafe std.sv* InitEmpty(std.sv* self)
        {
            return self;
        }

        internal static unsafe std.sw* InitEmpty(std.sw* self)
        {
            return self;
        }

        internal static unsafe std.sx* InitEmpty(std.sx* self)
        {
            return self;
        }

        internal static unsafe std.sy* InitEmpty(std.sy* self)
        {
            return self;
        }

        internal static unsafe std.sz* InitEmpty(std.sz* self)
        {
            return self;
        }

        internal static unsafe std.ta* InitEmpty(std.ta* self)
        {
            return self;
        }

        internal static unsafe std.tb* InitEmpty(std.tb* self)
        {
            return self;
        }

        /// <summary>
        /// Ends the guard's duty. The end word (offset 4) is copied over the start word (offset 0),
        /// which empties the range DestroyBackout would tear down, and that end address is returned
        /// as the position after the last built element.
        /// </summary>
        internal static unsafe std.unique_ptr_int_param_proxy* ReleaseBackout(std._Uninitialized_backout_unique_ptr_int_param_proxy* self)
        {
            int last = *(int*)((byte*)self + 4);
            *(int*)self = last;
            return (std.unique_ptr_int_param_proxy*)last;
        }

        /// <summary>
        /// DestroyBackout reads the guard's three words in order and passes them on.
        /// </summary>
        internal static unsafe void DestroyBackout(std._Uninitialized_backout_unique_ptr_int_param_proxy* self)
        {
            // Passes start, end and allocator to DestroyIntProxyRange. The range is non-empty only
            // if ReleaseBackout was not called.
            DestroyIntProxyRange(*(int*)self, *(int*)((byte*)self + 4), *(int*)((byte*)self + 8));
        }

        /// <summary>
        /// Lays out the guard as three words. Start and end both point to _Dest, giving an empty
        /// range, so DestroyBackout would do nothing yet. The allocator pointer sits at offset 8.
        /// </summary>
        internal static unsafe std._Uninitialized_backout_unique_ptr_int_param_proxy* InitBackout(std._Uninitialized_backout_unique_ptr_int_param_proxy* self, std.unique_ptr_int_param_proxy* _Dest, std.allocator_unique_ptr_int_param_proxy* _Al_)
        {
            *(int*)self = (int)_Dest;
            *(int*)((byte*)self + 4) = (int)_Dest;
            *(int*)((byte*)self + 8) = (int)_Al_;
            return self;
        }

        internal static unsafe std.unique_ptr_float_param_proxy* ReleaseBackout(std._Uninitialized_backout_unique_ptr_float_param_proxy* self)
        {
            int last = *(int*)((byte*)self + 4);
            *(int*)self = last;
            return (std.unique_ptr_float_param_proxy*)last;
        }

        /// <summary>
        /// Same three-word read as the int guard; DestroyFloatProxyRange receives start, end and
        /// allocator in that order.
        /// </summary>
        internal static unsafe void DestroyBackout(std._Uninitialized_backout_unique_ptr_float_param_proxy* self)
        {
            DestroyFloatProxyRange(*(int*)self, *(int*)((byte*)self + 4), *(int*)((byte*)self + 8));
        }

        internal static unsafe std._Uninitialized_backout_unique_ptr_float_param_proxy* InitBackout(std._Uninitialized_backout_unique_ptr_float_param_proxy* self, std.unique_ptr_float_param_proxy* _Dest, std.allocator_unique_ptr_float_param_proxy* _Al_)
        {
            *(int*)self = (int)_Dest;
            *(int*)((byte*)self + 4) = (int)_Dest;
            *(int*)((byte*)self + 8) = (int)_Al_;
            return self;
        }

        internal static unsafe std.unique_ptr_bool_param_proxy* ReleaseBackout(std._Uninitialized_backout_unique_ptr_bool_param_proxy* self)
        {
            int last = *(int*)((byte*)self + 4);
            *(int*)self = last;
            return (std.unique_ptr_bool_param_proxy*)last;
        }

        internal static unsafe void DestroyBackout(std._Uninitialized_backout_unique_ptr_bool_param_proxy* self)
        {
            DestroyBoolProxyRange(*(int*)self, *(int*)((byte*)self + 4), *(int*)((byte*)self + 8));
        }

        internal static unsafe std._Uninitialized_backout_unique_ptr_bool_param_proxy* InitBackout(std._Uninitialized_backout_unique_ptr_bool_param_proxy* self, std.unique_ptr_bool_param_proxy* _Dest, std.allocator_unique_ptr_bool_param_proxy* _Al_)
        {
            *(int*)self = (int)_Dest;
            *(int*)((byte*)self + 4) = (int)_Dest;
            *(int*)((byte*)self + 8) = (int)_Al_;
            return self;
        }

        internal static unsafe std.unique_ptr_list_param_proxy* ReleaseBackout(std._Uninitialized_backout_unique_ptr_list_param_proxy* self)
        {
            int last = *(int*)((byte*)self + 4);
            *(int*)self = last;
            return (std.unique_ptr_list_param_proxy*)last;
        }

        internal static unsafe void DestroyBackout(std._Uninitialized_backout_unique_ptr_list_param_proxy* self)
        {
            // The list proxy guard tears down the same way; once ReleaseBackout has run, start
            // equals end and the range is empty.
            DestroyListProxyRange(*(int*)self, *(int*)((byte*)self + 4), *(int*)((byte*)self + 8));
        }

        internal static unsafe std._Uninitialized_backout_unique_ptr_list_param_proxy* InitBackout(std._Uninitialized_backout_unique_ptr_list_param_proxy* self, std.unique_ptr_list_param_proxy* _Dest, std.allocator_unique_ptr_list_param_proxy* _Al_)
        {
            *(int*)self = (int)_Dest;
            *(int*)((byte*)self + 4) = (int)_Dest;
            *(int*)((byte*)self + 8) = (int)_Al_;
            return self;
        }

        /// <summary>
        /// Example: InitBackout with _Dest at D sets start and end to D. Two EmplaceBack calls move
        /// the end to D + 48, at 24 bytes per string. ReleaseBackout then sets start to D + 48 and
        /// returns D + 48, so a later teardown has nothing to destroy.
        /// </summary>
        internal static unsafe std.basic_string* ReleaseBackout(std._Uninitialized_backout_basic_string* self)
        {
            int last = *(int*)((byte*)self + 4);
            *(int*)self = last;
            return (std.basic_string*)last;
        }

        internal static unsafe std._Uninitialized_backout_basic_string* InitBackout(std._Uninitialized_backout_basic_string* self, std.basic_string* _Dest, std.allocator_basic_string* _Al_)
        {
            *(int*)self = (int)_Dest;
            *(int*)((byte*)self + 4) = (int)_Dest;
            *(int*)((byte*)self + 8) = (int)_Al_;
            return self;
        }

        /// <summary>
        /// Same hand-over as the other guards: start is set to end, and end is returned.
        /// </summary>
        internal static unsafe std.shared_ptr* ReleaseBackout(std._Uninitialized_backout_shared_ptr* self)
        {
            int last = *(int*)((byte*)self + 4);
            *(int*)self = last;
            return (std.shared_ptr*)last;
        }

        internal static unsafe void DestroyBackout(std._Uninitialized_backout_shared_ptr* self)
        {
            // The shared_ptr range from start to end is passed to DestroySharedPtrRange together
            // with the allocator word.
            DestroySharedPtrRange(*(int*)self, *(int*)((byte*)self + 4), *(int*)((byte*)self + 8));
        }

        internal static unsafe std._Uninitialized_backout_shared_ptr* InitBackout(std._Uninitialized_backout_shared_ptr* self, std.shared_ptr* _Dest, std.allocator_shared_ptr* _Al_)
        {
            *(int*)self = (int)_Dest;
            *(int*)((byte*)self + 4) = (int)_Dest;
            *(int*)((byte*)self + 8) = (int)_Al_;
            return self;
        }

        /// <summary>
        /// Fills a two-word pointer base: the object pointer at offset 0 and the reference-count
        /// block at offset 4. No count is changed here.
        /// </summary>
        internal static unsafe void SetPointers(std._Ptr_base_buffer_handle* self, brarerix.filter.@base.buffer_handle* _Other_ptr, std._Ref_count_base* _Other_rep)
        {
            *(int*)self = (int)_Other_ptr;
            *(int*)((byte*)self + 4) = (int)_Other_rep;
        }

        /// <summary>
        /// Empty body: nothing is done for buffer_handle. The SetSharedFromThis overloads for the
        /// CPU and D3D11 kernels and for buffer_handle are empty as well.
        /// </summary>
        internal static unsafe void EnableSharedFromThis(std.shared_ptr_buffer_handle* _This, brarerix.filter.@base.buffer_handle* _Ptr)
        {
        }

        internal static unsafe FilterLibNet.int_param_proxy** ForwardArg(FilterLibNet.int_param_proxy** _Arg)
        {
            return _Arg;
        }

        /// <summary>
        /// Each IsCallable overload returns true without reading target.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool IsCallable(FilterLibNet.int_param.__l2.setter* target, std.false_type typeTag)
        {
            return true;
        }

        /// <summary>
        /// The word at offset 4 of the closure is passed, together with the dereferenced value, to
        /// SetIntValue. InvokeTarget and DoCall make the same call, so a change to which word is
        /// read must be made in all three.
        /// </summary>
        internal static unsafe void InvokeLambda(FilterLibNet.int_param.__l2.setter* self, int* value)
        {
            SetIntValue(*(int*)((byte*)self + 4), *value);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool IsCallable(FilterLibNet.int_param.__l2.getter* target, std.false_type typeTag)
        {
            return true;
        }

        /// <summary>
        /// Reads the same offset-4 word and returns GetIntValue's result directly.
        /// </summary>
        internal static unsafe int InvokeLambda(FilterLibNet.int_param.__l2.getter* self)
        {
            return GetIntValue(*(int*)((byte*)self + 4));
        }

        internal static unsafe FilterLibNet.float_param_proxy** ForwardArg(FilterLibNet.float_param_proxy** _Arg)
        {
            return _Arg;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool IsCallable(FilterLibNet.float_param.__l2.setter* target, std.false_type typeTag)
        {
            return true;
        }

        /// <summary>
        /// Float setter: the same offset-4 word plus the dereferenced float is passed to
        /// SetFloatValue.
        /// </summary>
        internal static unsafe void InvokeLambda(FilterLibNet.float_param.__l2.setter* self, float* value)
        {
            SetFloatValue(*(int*)((byte*)self + 4), *value);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool IsCallable(FilterLibNet.float_param.__l2.getter* target, std.false_type typeTag)
        {
            return true;
        }

        /// <summary>
        /// Float getter: returns GetFloatValue for the offset-4 word.
        /// </summary>
        internal static unsafe float InvokeLambda(FilterLibNet.float_param.__l2.getter* self)
        {
            return GetFloatValue(*(int*)((byte*)self + 4));
        }

        internal static unsafe FilterLibNet.bool_param_proxy** ForwardArg(FilterLibNet.bool_param_proxy** _Arg)
        {
            return _Arg;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool IsCallable(FilterLibNet.bool_param.__l2.setter* target, std.false_type typeTag)
        {
            return true;
        }

        /// <summary>
        /// The bool is read through its pointer as one raw byte, and any non-zero byte becomes
        /// true. A stored 2 is therefore treated like 1.
        /// </summary>
        internal static unsafe void InvokeLambda(FilterLibNet.bool_param.__l2.setter* self, bool* value)
        {
            SetBoolValue(*(int*)((byte*)self + 4), *(byte*)value != 0);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool IsCallable(FilterLibNet.bool_param.__l2.getter* target, std.false_type typeTag)
        {
            return true;
        }

        /// <summary>
        /// The result is returned as a single byte because of the U1 marshalling attribute.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool InvokeLambda(FilterLibNet.bool_param.__l2.getter* self)
        {
            return GetBoolValue(*(int*)((byte*)self + 4));
        }

        internal static unsafe FilterLibNet.list_param_proxy** ForwardArg(FilterLibNet.list_param_proxy** _Arg)
        {
            return _Arg;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool IsCallable(FilterLibNet.list_param.__l2.setter* target, std.false_type typeTag)
        {
            return true;
        }

        internal static unsafe void InvokeLambda(FilterLibNet.list_param.__l2.setter* self, std.basic_string* value)
        {
            // Unlike the other closures, the whole closure is passed to SetListValue, not the
            // pointer at offset 4.
            SetListValue(self, value);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool IsCallable(FilterLibNet.list_param.__l2.getter* target, std.false_type typeTag)
        {
            return true;
        }

        internal static unsafe void SetSharedFromThis(std.shared_ptr_NativeFilterKernelCPU* owner, FilterLibNet.NativeFilterKernelCPU* kernel, std.false_type typeTag)
        {
        }

        internal static unsafe void SetSharedFromThis(std.shared_ptr_NativeFilterKernelD3D11* owner, FilterLibNet.NativeFilterKernelD3D11* kernel, std.false_type typeTag)
        {
        }

        /// <summary>
        /// Same byte-length memmove as UninitializedMove, without allocator or tags. It returns
        /// _Dest plus the byte length of the source range.
        /// </summary>
        internal static unsafe brarerix.filter.@base.image_type* CopyTrivial(brarerix.filter.@base.image_type* _First, brarerix.filter.@base.image_type* _Last, brarerix.filter.@base.image_type* _Dest)
        {
            uint byteCount = (uint)((byte*)_Last - (byte*)_First);
            memmove(_Dest, _First, byteCount);
            return (brarerix.filter.@base.image_type*)((byte*)_Dest + byteCount);
        }

        internal static unsafe void EmplaceBack(std._Uninitialized_backout_basic_string* self, std.basic_string* value)
        {
            // Builds the new element at the current end pointer (offset 4), then advances the end
            // by 24, the element stride. The end moves only after ConstructString returns, so if
            // ConstructString throws, the end never covers an element that was not built.
            ConstructString(*(int*)((byte*)self + 4), value);
            *(int*)((byte*)self + 4) = *(int*)((byte*)self + 4) + 24;
        }

        /// <summary>
        /// Example: five floats span 20 bytes, so 20 bytes are moved and the result is _Dest + 20
        /// bytes, five elements on. An empty range returns _Dest.
        /// </summary>
        internal static unsafe float* CopyTrivial(float* _First, float* _Last, float* _Dest)
        {
            uint byteCount = (uint)((byte*)_Last - (byte*)_First);
            memmove(_Dest, _First, byteCount);
            return (float*)((byte*)_Dest + byteCount);
        }

        /// <summary>
        /// Tears down one filter_factory by destroying only its member at offset 16, the same
        /// member DestroyRange and the filter_factory DeletingDestructor handle. The 56-byte
        /// storage is not freed here.
        /// </summary>
        internal static unsafe void DestroyElement(std.allocator_filter_factory* allocator, brarerix.filter.filter_factory* _Ptr)
        {
            DestroyMember((std.wy*)((byte*)_Ptr + 16));
        }

        internal static unsafe FilterLibNet.o.__l2.ea* ForwardArg(FilterLibNet.o.__l2.ea* _Arg)
        {
            return _Arg;
        }

        internal static unsafe brarerix.filter.@base.buffer_handle** ForwardArg(brarerix.filter.@base.buffer_handle** _Arg)
        {
            return _Arg;
        }

        internal static unsafe FilterLibNet.o.__l2.dz* ForwardArg(FilterLibNet.o.__l2.dz* _Arg)
        {
            return _Arg;
        }

        internal static unsafe FilterLibNet.m.__l2.dy* ForwardArg(FilterLibNet.m.__l2.dy* _Arg)
        {
            return _Arg;
        }

        internal static unsafe FilterLibNet.m.__l2.dx* ForwardArg(FilterLibNet.m.__l2.dx* _Arg)
        {
            return _Arg;
        }

        internal static unsafe FilterLibNet.list_param.__l2.getter* ForwardArg(FilterLibNet.list_param.__l2.getter* _Arg)
        {
            return _Arg;
        }

        internal static unsafe FilterLibNet.list_param.__l2.setter* ForwardArg(FilterLibNet.list_param.__l2.setter* _Arg)
        {
            return _Arg;
        }

        internal static unsafe FilterLibNet.bool_param.__l2.getter* ForwardArg(FilterLibNet.bool_param.__l2.getter* _Arg)
        {
            return _Arg;
        }

        internal static unsafe FilterLibNet.bool_param.__l2.setter* ForwardArg(FilterLibNet.bool_param.__l2.setter* _Arg)
        {
            return _Arg;
        }

        internal static unsafe FilterLibNet.float_param.__l2.getter* ForwardArg(FilterLibNet.float_param.__l2.getter* _Arg)
        {
            return _Arg;
        }

        internal static unsafe FilterLibNet.float_param.__l2.setter* ForwardArg(FilterLibNet.float_param.__l2.setter* _Arg)
        {
            return _Arg;
        }

        internal static unsafe FilterLibNet.int_param.__l2.getter* ForwardArg(FilterLibNet.int_param.__l2.getter* _Arg)
        {
            return _Arg;
        }

        internal static unsafe FilterLibNet.int_param.__l2.setter* ForwardArg(FilterLibNet.int_param.__l2.setter* _Arg)
        {
            return _Arg;
        }

        /// <summary>
        /// The offset-16 member is destroyed before the optional free, so it is never touched after
        /// its storage is gone. Bit 0 of flags frees the full 56 bytes, which is the stride
        /// DestroyRange walks.
        /// </summary>
        [SecurityCritical]
        internal static unsafe void* DeletingDestructor(brarerix.filter.filter_factory* self, uint flags)
        {
            DestroyMember((std.wy*)((byte*)self + 16));
            if ((flags & 1u) != 0u)
            {
                delete(self, 56u);
            }

            return self;
        }

        internal static unsafe FilterLibNet.int_param.__l2.setter* MoveArg(FilterLibNet.int_param.__l2.setter* _Arg)
        {
            return _Arg;
        }

        /// <summary>
        /// The InvokeTarget overloads repeat the InvokeLambda bodies exactly, reading the offset-4
        /// word of the closure.
        /// </summary>
        internal static unsafe void InvokeTarget(FilterLibNet.int_param.__l2.setter* _Obj, int* value)
        {
            SetIntValue(*(int*)((byte*)_Obj + 4), *value);
        }

        internal static unsafe FilterLibNet.int_param.__l2.getter* MoveArg(FilterLibNet.int_param.__l2.getter* _Arg)
        {
            return _Arg;
        }

        internal static unsafe int InvokeTarget(FilterLibNet.int_param.__l2.getter* _Obj)
        {
            return GetIntValue(*(int*)((byte*)_Obj + 4));
        }

        internal static unsafe FilterLibNet.float_param.__l2.setter* MoveArg(FilterLibNet.float_param.__l2.setter* _Arg)
        {
            return _Arg;
        }

        internal static unsafe void InvokeTarget(FilterLibNet.float_param.__l2.setter* _Obj, float* value)
        {
            SetFloatValue(*(int*)((byte*)_Obj + 4), *value);
        }

        internal static unsafe FilterLibNet.float_param.__l2.getter* MoveArg(FilterLibNet.float_param.__l2.getter* _Arg)
        {
            return _Arg;
        }

        internal static unsafe float InvokeTarget(FilterLibNet.float_param.__l2.getter* _Obj)
        {
            return GetFloatValue(*(int*)((byte*)_Obj + 4));
        }

        internal static unsafe FilterLibNet.bool_param.__l2.setter* MoveArg(FilterLibNet.bool_param.__l2.setter* _Arg)
        {
            return _Arg;
        }

        internal static unsafe void InvokeTarget(FilterLibNet.bool_param.__l2.setter* _Obj, bool* value)
        {
            // As in InvokeLambda, any non-zero byte at value is passed on as true.
            SetBoolValue(*(int*)((byte*)_Obj + 4), *(byte*)value != 0);
        }

        internal static unsafe FilterLibNet.bool_param.__l2.getter* MoveArg(FilterLibNet.bool_param.__l2.getter* _Arg)
        {
            return _Arg;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool InvokeTarget(FilterLibNet.bool_param.__l2.getter* _Obj)
        {
            return GetBoolValue(*(int*)((byte*)_Obj + 4));
        }

        internal static unsafe FilterLibNet.list_param.__l2.setter* MoveArg(FilterLibNet.list_param.__l2.setter* _Arg)
        {
            return _Arg;
        }

        /// <summary>
        /// Like the list InvokeLambda, this passes the whole closure to SetListValue rather than a
        /// word read from it.
        /// </summary>
        internal static unsafe void InvokeTarget(FilterLibNet.list_param.__l2.setter* _Obj, std.basic_string* value)
        {
            SetListValue(_Obj, value);
        }

        internal static unsafe FilterLibNet.list_param.__l2.getter* MoveArg(FilterLibNet.list_param.__l2.getter* _Arg)
        {
            return _Arg;
        }

        /// <summary>
        /// Empty body, like the other SetSharedFromThis overloads.
        /// </summary>
        internal static unsafe void SetSharedFromThis(std.shared_ptr_buffer_handle* owner, brarerix.filter.@base.buffer_handle* handle, std.false_type typeTag)
        {
        }

        internal static unsafe std.shared_ptr* ForwardArg(std.shared_ptr* _Arg)
        {
            return _Arg;
        }

        internal static unsafe std.basic_string* ForwardArg(std.basic_string* _Arg)
        {
            return _Arg;
        }

        /// <summary>
        /// The DoCall overloads are a third copy of the same calls as InvokeLambda and
        /// InvokeTarget.
        /// </summary>
        internal static unsafe void DoCall(FilterLibNet.int_param.__l2.setter* _Obj, int* value)
        {
            SetIntValue(*(int*)((byte*)_Obj + 4), *value);
        }

        internal static unsafe int DoCall(FilterLibNet.int_param.__l2.getter* _Obj)
        {
            return GetIntValue(*(int*)((byte*)_Obj + 4));
        }

        internal static unsafe void DoCall(FilterLibNet.float_param.__l2.setter* _Obj, float* value)
        {
            SetFloatValue(*(int*)((byte*)_Obj + 4), *value);
        }

        internal static unsafe float DoCall(FilterLibNet.float_param.__l2.getter* _Obj)
        {
            return GetFloatValue(*(int*)((byte*)_Obj + 4));
        }

        internal static unsafe void DoCall(FilterLibNet.bool_param.__l2.setter* _Obj, bool* value)
        {
            // The same one-byte read applies: non-zero means true.
            SetBoolValue(*(int*)((byte*)_Obj + 4), *(byte*)value != 0);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool DoCall(FilterLibNet.bool_param.__l2.getter* _Obj)
        {
            return GetBoolValue(*(int*)((byte*)_Obj + 4));
        }

        /// <summary>
        /// Always throws and never returns. The message is fixed. nestedException is null when the
        /// general catch in CleanupAfterFailure calls this.
        /// </summary>
        internal static void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException)
        {
            throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
        }

        /// <summary>
        /// Both ThrowModuleLoadException overloads throw at once. The second keeps the earlier
        /// failure as the inner exception.
        /// </summary>
        internal static void ThrowModuleLoadException(string errorMessage)
        {
            throw new ModuleLoadException(errorMessage);
        }

        internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
        {
            throw new ModuleLoadException(errorMessage, innerException);
        }

        /// <summary>
        /// Adds handler to the module uninitializer's handler list. RegisterUnloadEvents uses this
        /// to hook OnDomainUnload.
        /// </summary>
        internal static void RegisterModuleUninitializer(EventHandler handler)
        {
            ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
        }

        /// <summary>
        /// Reads the 16-byte native GUID field by field: a 4-byte word at offset 0, 2-byte words at
        /// offsets 4 and 6, then the single bytes at offsets 8 through 15, in the argument order of
        /// Guid's 11-value constructor. The multibyte fields are read in the machine's own byte
        /// order.
        /// </summary>
        [SecuritySafeCritical]
        internal static unsafe Guid ToGuid(_GUID* guid)
        {
            byte* bytes = (byte*)guid;
            return new Guid(*(uint*)bytes, *(ushort*)(bytes + 4), *(ushort*)(bytes + 6),
                            bytes[8], bytes[9], bytes[10], bytes[11],
                            bytes[12], bytes[13], bytes[14], bytes[15]);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool __scrt_is_safe_for_managed_code()
        {
            // Compares the stored native entry reason with 1. The values 0 and 1 give false, and
            // anything larger gives true.
            return __scrt_native_dllmain_reason > 1u;
        }

        /// <summary>
        /// cookie is not read, and the result is always 0. The KeepAlive call receives a constant
        /// and changes no field of this class.
        /// </summary>
        [SecuritySafeCritical]
        internal static unsafe int KeepAliveCallback(void* cookie)
        {
            GC.KeepAlive(int.MaxValue);
            return 0;
        }

        [SecuritySafeCritical]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool NeedsInitialization()
        {
            // True in two cases. The first is when HasPerProcess() holds and InitializedPerProcess
            // is not set. The second is when HasNative() holds, InitializedNative is not set, and
            // native startup is still uninitialized.
            return (HasPerProcess() && !InitializedPerProcess)
                   || (HasNative() && !InitializedNative && __scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool GetStartedFlag()
        {
            // Reports the Started flag as is; nothing here sets it.
            return Started;
        }

        /// <summary>
        /// With Initialized back at 0, the first test in OnDomainUnload fails, so its body is
        /// skipped until Initialized becomes non-zero again.
        /// </summary>
        internal static void ResetInitialized()
        {
            Initialized = 0;
        }

        /// <summary>
        /// Setting Uninitialized back to 0 lets the OnDomainUnload body run again.
        /// </summary>
        internal static void ResetUninitialized()
        {
            Uninitialized = 0;
        }

        /// <summary>
        /// ResetFlagO and the ResetProgress methods return bjo and the bj* progress fields to their
        /// starting values: false and Progress.NotStarted.
        /// </summary>
        internal static void ResetFlagO()
        {
            bjo = false;
        }

        internal static void ResetProgressP()
        {
            bjp = Progress.NotStarted;
        }

        internal static void ResetProgressM()
        {
            bjm = Progress.NotStarted;
        }

        internal static void ResetProgressD()
        {
            bjd = Progress.NotStarted;
        }

        internal static void ResetProgressG()
        {
            bjg = Progress.NotStarted;
        }

        [SecuritySafeCritical]
        internal static unsafe void InitializeDefaultDomain(LanguageSupport* self)
        {
            // The message given to SetMessage names the step that follows it. Keep each message
            // paired with its step if the order changes.
            SetMessage((gcroot*)self, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
            RunNativeStartup();
        }

        [DebuggerStepThrough]
        [SecurityCritical]
        internal static unsafe void RegisterUnloadEvents(LanguageSupport* self)
        {
            SetMessage((gcroot*)self, "The C++ module failed to load during registration for the unload events.\n");
            // OnDomainUnload is registered here, so domain unload runs the exit callback and the
            // DomainCount decrement.
            RegisterModuleUninitializer(new EventHandler(OnDomainUnload));
        }

        /// <summary>
        /// Called by OnDomainUnload and CleanupAfterFailure after DomainCount is decremented and
        /// before RunNativeExit.
        /// </summary>
        [SecurityCritical]
        internal static void RunAppExitCallback()
        {
            _app_exit_callback();
        }

        [SecurityCritical]
        internal static unsafe int NativeExitCallback(void* cookie)
        {
            // Order matters here. The exit callback runs first and InitializedPerProcess is
            // cleared. _cexit runs only if InitializedNativeFromCCTOR is set. Clearing
            // InitializedNativeFromCCTOR afterwards stops a repeat call from running _cexit twice.
            // Setting the startup state back to uninitialized, together with clearing
            // InitializedNative, lets NeedsInitialization report true again whenever HasNative()
            // holds. The result is always 0.
            _exit_callback();
            InitializedPerProcess = false;
            if (InitializedNativeFromCCTOR)
            {
                _cexit();
                __scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
                InitializedNativeFromCCTOR = false;
            }

            InitializedNative = false;
            return 0;
        }

        [PrePrepareMethod]
        [SecurityCritical]
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        internal static void OnDomainUnload(object sender, EventArgs args)
        {
            // The body runs only when Initialized is non-zero. Interlocked.Exchange lets exactly
            // one caller through until ResetUninitialized sets Uninitialized back to 0. The caller
            // whose decrement takes DomainCount to zero also calls RunNativeExit, and only after
            // the app exit callback has run.
            if (Initialized != 0 && Interlocked.Exchange(ref Uninitialized, 1) == 0)
            {
                // Example: with DomainCount at 2, this decrement leaves 1, so only the app exit
                // callback runs. A call that takes the count from 1 to 0 also runs RunNativeExit.
                bool lastDomain = Interlocked.Decrement(ref DomainCount) == 0;
                RunAppExitCallback();
                if (lastDomain)
                {
                    RunNativeExit();
                }
            }
        }

        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        [SecurityCritical]
        [DebuggerStepThrough]
        internal static unsafe void CleanupAfterFailure(LanguageSupport* self, Exception innerException)
        {
            try
            {
                // Uses the same decrement, exit callback and RunNativeExit sequence as
                // OnDomainUnload, but without the Uninitialized gate. If the cleanup itself throws,
                // a nested load exception is raised that carries both the original and the new
                // exception. If cleanup succeeds, the method returns normally and innerException is
                // not rethrown here.
                bool lastDomain = Interlocked.Decrement(ref DomainCount) == 0;
                // The app exit callback runs whether or not this was the last domain, as it does
                // in OnDomainUnload.
                RunAppExitCallback();
                if (lastDomain)
                {
                    RunNativeExit();
                }
            }
            catch (Exception nestedException)
            {
                // Any Exception from the decrement or either exit step is wrapped together with
                // innerException.
                ThrowNestedModuleLoadException(innerException, nestedException);
            }
            catch
            {
                ThrowNestedModuleLoadException(innerException, null);
            }
        }

        [SecurityCritical]
        internal static unsafe LanguageSupport* Construct(LanguageSupport* self)
        {
            // ConstructMessage and DestructMessage treat self as a gcroot at offset 0, the same
            // slot SetMessage writes. Construct therefore comes before any SetMessage call on the
            // object, and Destruct ends its use.
            ConstructMessage((gcroot*)self);
            return self;
        }

        [SecurityCritical]
        internal static unsafe void Destruct(LanguageSupport* self)
        {
            DestructMessage((gcroot*)self);
        }
    }
}
