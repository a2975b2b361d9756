/*
 * Low-level helpers back a managed wrapper over a native meeting SDK, reading and writing native
 * structures by fixed byte offsets. One group reads a 32-bit field at offset 36 of many `std`
 * structures and reports whether it is nonzero. Others zero or preset option structures, pass
 * pointers through unchanged, or give placement construction and its matching no-op delete. The
 * wrapper-object helpers store a handle from an unshown call at a fixed offset and later pass it
 * back and reset it to zero, so each store must be paired with one clear. `ksj` and `ksk` do all
 * of these stores and clears in one pass, and the setting-service getters check the handle that
 * `ksj` stores.
 */
using System;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;

internal unsafe partial class Module1 {

    /// <summary>
    /// Native deallocation entry points. The runtime binds them as unmanaged calls, and the
    /// two-argument form also receives a size.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged|MethodImplOptions.PreserveSig)] internal static extern void delete(void* p0, uint p1);
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged|MethodImplOptions.PreserveSig)] internal static extern void delete(void* p0);

    /// <summary>
    /// The U1 marshalling hands native callers a one-byte boolean. Each of the following look-alike
    /// methods reads the same slot.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool kms(std.gv* r) {
        // Reads the 32-bit integer at byte offset 36 and turns it into a boolean: a stored 0 gives
        // false, and any other value, such as 1, 7 or -1, gives true. The pointer is not checked,
        // so it must point at a live structure of at least 40 bytes.
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool kmt(std.gu* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool kmu(std.gt* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool kmv(std.gq* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool kmw(std.gp* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool kmx(std.gn* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool kmy(std.gm* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool kmz(std.gl* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool kna(std.gk* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool knb(std.gj* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool knc(std.gi* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool knd(std.gh* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool kne(std.gg* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool knf(std.ge* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool kng(std.gd* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool knh(std.gc* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool kni(std.ga* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool knj(std.fz* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool knk(std.fy* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool knl(std.fx* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool knm(std.fw* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool knn(std.fv* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool kno(std.fu* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool knp(std.ft* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool knq(std.fs* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool knr(std.fr* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool kns(std.fq* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool knt(std.fp* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool knu(std.fo* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool knv(std.fn* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool knw(std.fm* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool knx(std.fl* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool kny(std.fk* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool knz(std.fj* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool koa(std.fi* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool kob(std.fh* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool koc(std.fg* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool kod(std.ff* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool koe(std.fd* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool kof(std.fc* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool kog(std.fb* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool koh(std.fa* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool koi(std.ey* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool koj(std.ex* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool kok(std.ew* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool kol(std.ev* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool kom(std.eu* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool kon(std.es* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool koo(std.er* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool kop(std.eo* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool koq(std.en* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool kor(std.em* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool kos(std.ek* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool kot(std.ej* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool kou(std.ei* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool kov(std.eh* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool kow(std.ef* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool kox(std.ee* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool koy(std.ed* r) {
        return ((((int)(*((int*)(((byte*)(r)) + 36U)))) == 0) == false);
    }

    /// <summary>
    /// Clears the first two 32-bit words (bytes 0 to 7) and returns the same pointer, so the call
    /// can be chained into an initializer. The tag argument only chooses this overload.
    /// </summary>
    internal static std.om* koz(std.om* r, std._Zero_then_variadic_args_t A_0) {
        ((int*)(r))[0] = 0;
        ((int*)(r))[1] = 0;
        return r;
    }
    
    internal static std.oo* kpa(std.oo* r, std._Zero_then_variadic_args_t A_0) {
        ((int*)(r))[0] = 0;
        ((int*)(r))[1] = 0;
        return r;
    }

    internal static std.op* kpb(std.op* r, std._Zero_then_variadic_args_t A_0) {
        ((int*)(r))[0] = 0;
        ((int*)(r))[1] = 0;
        return r;
    }

    /// <summary>
    /// Identity conversion: the result is the argument, so no copy or check takes place.
    /// </summary>
    internal static std.ln* kpc(std.ln* _Arg) {
        return _Arg;
    }
    
    internal static std.lq* kpd(std.lq* _Arg) {
        return _Arg;
    }
    
    internal static std.lt* kpe(std.lt* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Copies the pointer stored at r into the slot at _Obj. Only the pointer value is copied, not
    /// the object it points to, so both slots then refer to the same target.
    /// </summary>
    internal static void kpf(std.pn** _Obj, std.pn** r) {
        *_Obj = *r;
    }
    
    internal static void kpg(std.po** _Obj, std.po** r) {
        *_Obj = *r;
    }
    
    internal static void kph(std.pp** _Obj, std.pp** r) {
        *_Obj = *r;
    }

    /// <summary>
    /// Default initializer for this layout: both leading 32-bit words become zero, and the pointer
    /// is returned so the caller can keep using it.
    /// </summary>
    internal static std.ll* kpi(std.ll* r) {
        ((int*)(r))[0] = 0;
        ((int*)(r))[1] = 0;
        return r;
    }
    
    /// <summary>
    /// Does nothing to the structure and only returns it, so this layout needs no field set at
    /// construction.
    /// </summary>
    internal static std.lm* kpj(std.lm* r) {
        return r;
    }
    
    internal static std.lo* kpk(std.lo* r) {
        ((int*)(r))[0] = 0;
        ((int*)(r))[1] = 0;
        return r;
    }
    
    internal static std.lp* kpl(std.lp* r) {
        return r;
    }
    
    internal static std.lr* kpm(std.lr* r) {
        ((int*)(r))[0] = 0;
        ((int*)(r))[1] = 0;
        return r;
    }
    
    internal static std.ls* kpn(std.ls* r) {
        return r;
    }

    /// <summary>
    /// Pass-through for a pointer-to-pointer; the slot itself is returned and nothing is
    /// dereferenced.
    /// </summary>
    internal static std.pn** kpo(std.pn** _Arg) {
        return _Arg;
    }
    
    internal static std.po** kpp(std.po** _Arg) {
        return _Arg;
    }
    
    internal static std.pp** kpq(std.pp** _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Placement form of new: the result is _Where itself, so the object is built in storage the
    /// caller already owns, and the size argument has no effect on where it goes.
    /// </summary>
    internal static void* @new(uint __unnamed000, void* _Where, c.__clr_placement_new_t __unnamed002) {
        return _Where;
    }

    /// <summary>
    /// Stores the result of hst, given this audio context as its event view together with its
    /// owning setting service, in the 32-bit slot at offset 168 of the context.
    /// </summary>
    internal static void kpt(ZOOMSDK.IAudioSettingContextWrap* r, ZOOMSDK.ISettingServiceWrap* pOwner) {
        ((int*)(((byte*)(r)) + 168U))[0] = hst((ZOOMSDK.IAudioSettingContextEvent*)(r), pOwner);
    }
    
    /// <summary>
    /// Same pattern as the audio context, but for a recording context, whose slot sits at offset
    /// 48.
    /// </summary>
    internal static void kpu(ZOOMSDK.IRecordingSettingContextWrap* r, ZOOMSDK.ISettingServiceWrap* pOwner) {
        ((int*)(((byte*)(r)) + 48U))[0] = ixp((ZOOMSDK.IRecordingSettingContextEvent*)(r), pOwner);
    }

    /// <summary>
    /// Returns the audio context embedded at byte offset 8 of the setting service wrapper. The
    /// stored pointer is computed from the wrapper's own address, so it is valid only while that
    /// wrapper lives.
    /// </summary>
    internal static ZOOMSDK.IAudioSettingContextWrap* kqd(ZOOMSDK.ISettingServiceWrap* r) {
        // The slot at offset 336 is filled by kpv in ksj and cleared by kry and ksk. While it is
        // zero the context's handle is left as it was.
        if ((((int)(*((int*)(((byte*)(r)) + 336U)))) != 0)) {
            ZOOMSDK.IAudioSettingContextWrap* audioContext = ((ZOOMSDK.IAudioSettingContextWrap*)(((byte*)(r)) + 8U));
            ((int*)(((byte*)(audioContext)) + 168U))[0] = hst((ZOOMSDK.IAudioSettingContextEvent*)(audioContext), r);
        }
        // The same embedded address is returned whether or not the refresh ran.
        return ((ZOOMSDK.IAudioSettingContextWrap*)(((byte*)(r)) + 8U));
    }
    
    /// <summary>
    /// The video context is embedded at offset 184 and its handle slot is at offset 88. It follows
    /// the same gating on offset 336 as the audio getter, with kqn as the producer.
    /// </summary>
    internal static ZOOMSDK.IVideoSettingContextWrap* kqe(ZOOMSDK.ISettingServiceWrap* r) {
        if ((((int)(*((int*)(((byte*)(r)) + 336U)))) != 0)) {
            ZOOMSDK.IVideoSettingContextWrap* videoContext = ((ZOOMSDK.IVideoSettingContextWrap*)(((byte*)(r)) + 184U));
            ((int*)(((byte*)(videoContext)) + 88U))[0] = kqn((ZOOMSDK.IVideoSettingContextEvent*)(videoContext), r);
        }
        return ((ZOOMSDK.IVideoSettingContextWrap*)(((byte*)(r)) + 184U));
    }
    
    /// <summary>
    /// The recording context is embedded at offset 280, and its handle sits at offset 48 as written
    /// by kpu. Both are refreshed only when the setting service slot at 336 is nonzero.
    /// </summary>
    internal static ZOOMSDK.IRecordingSettingContextWrap* kqf(ZOOMSDK.ISettingServiceWrap* r) {
        if ((((int)(*((int*)(((byte*)(r)) + 336U)))) != 0)) {
            ZOOMSDK.IRecordingSettingContextWrap* recordingContext = ((ZOOMSDK.IRecordingSettingContextWrap*)(((byte*)(r)) + 280U));
            ((int*)(((byte*)(recordingContext)) + 48U))[0] = ixp((ZOOMSDK.IRecordingSettingContextEvent*)(recordingContext), r);
        }
        return ((ZOOMSDK.IRecordingSettingContextWrap*)(((byte*)(r)) + 280U));
    }

    /// <summary>
    /// Another placement overload, selected by a different tag type. It too returns the caller's
    /// storage unchanged.
    /// </summary>
    internal static void* @new(uint __unnamed000, void* _Where, bc.__clr_placement_new_t __unnamed002) {
        return _Where;
    }

    internal static void* @new(uint __unnamed000, void* _Where, k.__clr_placement_new_t __unnamed002) {
        return _Where;
    }

    /// <summary>
    /// Zeroes three 32-bit words (12 bytes) and returns the same pointer. Fields past byte 11 are
    /// left untouched.
    /// </summary>
    internal static ZOOMSDK.tagCustomizedLanguageInfo* krq(ZOOMSDK.tagCustomizedLanguageInfo* r) {
        ((int*)(r))[0] = 0;
        ((int*)(r))[1] = 0;
        ((int*)(r))[2] = 0;
        return r;
    }
    
    /// <summary>
    /// Zeroes five 32-bit words, 20 bytes. kru repeats these five stores on the block at offset 36
    /// of the init parameters.
    /// </summary>
    internal static ZOOMSDK.tagConfigurableOptions* krr(ZOOMSDK.tagConfigurableOptions* r) {
        ((int*)(r))[0] = 0;
        ((int*)(r))[1] = 0;
        ((int*)(r))[2] = 0;
        ((int*)(r))[3] = 0;
        ((int*)(r))[4] = 0;
        return r;
    }
    
    /// <summary>
    /// Presets three words to 0, 1, 1 rather than all zero. kru writes the same pattern into its
    /// block at offset 64.
    /// </summary>
    internal static ZOOMSDK.tagZoomSDKRenderOptions* krs(ZOOMSDK.tagZoomSDKRenderOptions* r) {
        ((int*)(r))[0] = 0;
        ((int*)(r))[1] = 1;
        ((int*)(r))[2] = 1;
        return r;
    }
    
    /// <summary>
    /// The first field is written as a single byte while the next three are 32-bit words at byte
    /// offsets 4, 8 and 12. Bytes 1 to 3 are padding and are not cleared. kru repeats this at
    /// offset 76.
    /// </summary>
    internal static ZOOMSDK.tagRawDataOptions* krt(ZOOMSDK.tagRawDataOptions* r) {
        ((byte*)(r))[0] = 0;
        ((int*)(r))[1] = 0;
        ((int*)(r))[2] = 0;
        ((int*)(r))[3] = 0;
        return r;
    }
    
    /// <summary>
    /// Fills the init parameter structure with defaults. It first sets the three nested blocks at
    /// offsets 36 (five zero words), 64 (0, 1, 1) and 76 (byte 0, then three zero words at 80, 84
    /// and 88). It then sets the leading fields by 32-bit index, where index 3 is offset 12 and
    /// index 8 is offset 32. Word 3 becomes -1 and word 8 becomes 5; the bytes at 28 and 29 become
    /// 0, the word at 56 becomes 0, and the byte at 60 becomes 1. Offsets 56 and 60 lie after the
    /// 20-byte block at 36, so the two groups do not overlap.
    /// </summary>
    internal static ZOOMSDK.tagInitParam* kru(ZOOMSDK.tagInitParam* r) {
        ((int*)(((byte*)(r)) + 36U))[0] = 0;
        ((int*)(((byte*)(r)) + 36U))[1] = 0;
        ((int*)(((byte*)(r)) + 36U))[2] = 0;
        ((int*)(((byte*)(r)) + 36U))[3] = 0;
        ((int*)(((byte*)(r)) + 36U))[4] = 0;
        ((int*)(((byte*)(r)) + 64U))[0] = 0;
        ((int*)(((byte*)(r)) + 64U))[1] = 1;
        ((int*)(((byte*)(r)) + 64U))[2] = 1;
        ((byte*)(((byte*)(r)) + 76U))[0] = 0;
        ((int*)(((byte*)(r)) + 76U))[1] = 0;
        ((int*)(((byte*)(r)) + 76U))[2] = 0;
        ((int*)(((byte*)(r)) + 76U))[3] = 0;
        ((int*)(r))[0] = 0;
        ((int*)(r))[1] = 0;
        ((int*)(r))[2] = 0;
        ((int*)(r))[3] = -1;
        ((int*)(r))[4] = 0;
        ((int*)(r))[5] = 0;
        ((int*)(r))[6] = 0;
        ((byte*)(r))[28] = 0;
        ((byte*)(r))[29] = 0;
        ((int*)(r))[8] = 5;
        ((int*)(r))[14] = 0;
        ((byte*)(r))[60] = 1;
        // The same pointer is returned so construction can be chained.
        return r;
    }

    /// <summary>
    /// Stores the value from hub, given the auth service wrapper as its event view, at offset 304.
    /// krw or ksk must later hand that value to huc.
    /// </summary>
    internal static void krv(ZOOMSDK.IAuthServiceWrap* r) {
        ((int*)(((byte*)(r)) + 304U))[0] = hub((ZOOMSDK.IAuthServiceEvent*)(r));
    }
    
    /// <summary>
    /// Reverses krv. The stored value goes to huc and the slot is then set to zero, so a second
    /// call passes 0 rather than a stale value.
    /// </summary>
    internal static void krw(ZOOMSDK.IAuthServiceWrap* r) {
        // The value is read before the slot is cleared; swapping the two steps would always pass
        // 0.
        huc(((int*)(((byte*)(r)) + 304U))[0]);
        ((int*)(((byte*)(r)) + 304U))[0] = 0;
    }
    
    /// <summary>
    /// Clears the meeting service handle at offset 4488, passing it to iwe first. It is the
    /// counterpart of the iwd store in ksj.
    /// </summary>
    internal static void krx(ZOOMSDK.IMeetingServiceWrap* r) {
        iwe(((int*)(((byte*)(r)) + 4488U))[0]);
        ((int*)(((byte*)(r)) + 4488U))[0] = 0;
    }
    
    /// <summary>
    /// Passes the setting service handle at offset 336 to kpw and then clears it. From then on,
    /// kqd, kqe and kqf stop refreshing their contexts.
    /// </summary>
    internal static void kry(ZOOMSDK.ISettingServiceWrap* r) {
        kpw(((int*)(((byte*)(r)) + 336U))[0]);
        ((int*)(((byte*)(r)) + 336U))[0] = 0;
    }
    
    /// <summary>
    /// Stores the ixm result for the network helper at offset 128; ksa or ksk undo it.
    /// </summary>
    internal static void krz(ZOOMSDK.INetworkConnectionHelperWrap* r) {
        ((int*)(((byte*)(r)) + 128U))[0] = ixm((ZOOMSDK.INetworkConnectionHandler*)(r));
    }
    
    /// <summary>
    /// Hands the slot at offset 128 to ixn and zeroes it, in that order.
    /// </summary>
    internal static void ksa(ZOOMSDK.INetworkConnectionHelperWrap* r) {
        ixn(((int*)(((byte*)(r)) + 128U))[0]);
        ((int*)(((byte*)(r)) + 128U))[0] = 0;
    }
    
    /// <summary>
    /// Stores the igg result at offset 88 of the customized UI manager wrapper.
    /// </summary>
    internal static void ksb(ZOOMSDK.ICustomizedUIMgrWrap* r) {
        ((int*)(((byte*)(r)) + 88U))[0] = igg((ZOOMSDK.ICustomizedUIMgrEvent*)(r));
    }
    
    /// <summary>
    /// Counterpart of ksb: the value goes to igg's partner igh, then offset 88 is zeroed.
    /// </summary>
    internal static void ksc(ZOOMSDK.ICustomizedUIMgrWrap* r) {
        igh(((int*)(((byte*)(r)) + 88U))[0]);
        ((int*)(((byte*)(r)) + 88U))[0] = 0;
    }

    /// <summary>
    /// Keeps the buffer returned by ksg for str in the helper's first word. That buffer is released
    /// by ksf and read through ksh, so the helper owns it until ksf runs.
    /// </summary>
    internal static ZOOM_SDK_DOTNET_WRAP.PlatformString2CharHelper* kse(ZOOM_SDK_DOTNET_WRAP.PlatformString2CharHelper* r, string str) {
        ((int*)(r))[0] = ksg(r, str);
        return r;
    }
    
    /// <summary>
    /// Releases the buffer stored by kse. The word is read as an address, so a zero word means
    /// there is nothing to free.
    /// </summary>
    internal static void ksf(ZOOM_SDK_DOTNET_WRAP.PlatformString2CharHelper* r) {
        // The address is kept in a 32-bit word and cast back to a pointer, so this layout assumes
        // 32-bit addresses.
        uint buffer = ((uint)(((int*)(r))[0]));
        // Skips free for a zero word. The word is not reset afterwards, so ksf must run at most
        // once per kse.
        if ((buffer != 0U)) {
            free(((void*)(buffer)));
        }
    }
    
    /// <summary>
    /// Exposes the stored buffer as a narrow character pointer without copying. It stays valid only
    /// until ksf frees it.
    /// </summary>
    internal static sbyte* ksh(ZOOM_SDK_DOTNET_WRAP.PlatformString2CharHelper* r) {
        return ((sbyte*)(((int*)(r))[0]));
    }

    /// <summary>
    /// Converts a null-terminated wide string to a managed string by reading up to the first zero
    /// character. A null pointer maps to null rather than to an empty string.
    /// </summary>
    internal static string ksi(char* wch) {
        if ((wch != null)) {
            return new string(wch);
        }
        else {
            return null;
        }
    }
    
    /// <summary>
    /// Performs all the handle stores in one pass. Auth (offset 304), meeting (4488) and network
    /// helper (128) are reached through jqe, and the UI manager (88) through jqu. The setting
    /// service slot (336) is written last, so the context getters begin refreshing only once
    /// everything else is in place.
    /// </summary>
    internal static void ksj() {
        // Each service wrapper is fetched afresh through the accessor chain rather than cached, so
        // both ksj and ksk act on whatever instance those accessors currently return.
        ZOOMSDK.IAuthServiceWrap* authService = jqi(jqe());
        ((int*)(((byte*)(authService)) + 304U))[0] = hub((ZOOMSDK.IAuthServiceEvent*)(authService));
        ZOOMSDK.IMeetingServiceWrap* meetingService = jqj(jqe());
        ((int*)(((byte*)(meetingService)) + 4488U))[0] = iwd((ZOOMSDK.IMeetingServiceEvent*)(meetingService));
        ZOOMSDK.INetworkConnectionHelperWrap* networkHelper = jqn(jqe());
        ((int*)(((byte*)(networkHelper)) + 128U))[0] = ixm((ZOOMSDK.INetworkConnectionHandler*)(networkHelper));
        ZOOMSDK.ICustomizedUIMgrWrap* uiManager = jqv(jqu());
        ((int*)(((byte*)(uiManager)) + 88U))[0] = igg((ZOOMSDK.ICustomizedUIMgrEvent*)(uiManager));
        ((int*)(((byte*)(jqk(jqe()))) + 336U))[0] = kpv();
    }
    
    /// <summary>
    /// Undoes ksj for every service. Each slot is passed to its release call and then zeroed, which
    /// leaves all slots at zero, the same state kry, krw, krx, ksa and ksc leave individually.
    /// </summary>
    internal static void ksk() {
        ZOOMSDK.IAuthServiceWrap* authService = jqi(jqe());
        huc(((int*)(((byte*)(authService)) + 304U))[0]);
        ((int*)(((byte*)(authService)) + 304U))[0] = 0;
        ZOOMSDK.IMeetingServiceWrap* meetingService = jqj(jqe());
        iwe(((int*)(((byte*)(meetingService)) + 4488U))[0]);
        ((int*)(((byte*)(meetingService)) + 4488U))[0] = 0;
        ZOOMSDK.INetworkConnectionHelperWrap* networkHelper = jqn(jqe());
        ixn(((int*)(((byte*)(networkHelper)) + 128U))[0]);
        ((int*)(((byte*)(networkHelper)) + 128U))[0] = 0;
        // The setting service slot is cleared here as well, so after ksk the kqd, kqe and kqf
        // getters return their contexts without refreshing them.
        ZOOMSDK.ISettingServiceWrap* settingService = jqk(jqe());
        kpw(((int*)(((byte*)(settingService)) + 336U))[0]);
        ((int*)(((byte*)(settingService)) + 336U))[0] = 0;
        ZOOMSDK.ICustomizedUIMgrWrap* uiManager = jqv(jqu());
        igh(((int*)(((byte*)(uiManager)) + 88U))[0]);
        ((int*)(((byte*)(uiManager)) + 88U))[0] = 0;
    }

    /// <summary>
    /// Matching delete for the placement new below. It frees nothing, because the storage belongs
    /// to the caller.
    /// </summary>
    internal static void delete(void* A_0, void* A_1, p.__clr_placement_new_t A_2){
    }

    internal static void* @new(uint __unnamed000, void* _Where, p.__clr_placement_new_t __unnamed002) {
        return _Where;
    }

    /// <summary>
    /// Always throws. The exception carries both the exception that caused the failed load and the
    /// one raised while handling it.
    /// </summary>
    internal static void ksl(Exception innerException, Exception nestedException) {
        throw new b.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    /// <summary>
    /// Always throws a module-load exception carrying only the message.
    /// </summary>
    internal static void ksm(string errorMessage) {
        throw new b.ModuleLoadException(errorMessage);
    }

    /// <summary>
    /// Same as the one-argument form, but keeps the causing exception as the inner exception.
    /// </summary>
    internal static void ksm(string errorMessage, Exception innerException) {
        throw new b.ModuleLoadException(errorMessage, innerException);
    }
    
    /// <summary>
    /// Adds the handler to the uninitializer's list; the handler is not invoked here.
    /// </summary>
    internal static void ksn(EventHandler handler) {
        b.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe System.Guid kso(_GUID* guid)
    {
        // Rebuilds a managed Guid from the native GUID layout: a 4-byte field at offset 0, 2-byte
        // fields at 4 and 6, then eight single bytes at offsets 8 to 15. The multi-byte fields are
        // read in the process's native byte order.
        Guid VarResult = new Guid(*((System.UInt32*)(guid)), *((System.UInt16*)(((byte*)(guid)) + 4U)), *((System.UInt16*)(((byte*)(guid)) + 6U)), *((System.Byte*)(((byte*)(guid)) + 8U)), *((System.Byte*)(((byte*)(guid)) + 9U)), *((System.Byte*)(((byte*)(guid)) + 10U)), *((System.Byte*)(((byte*)(guid)) + 11U)), *((System.Byte*)(((byte*)(guid)) + 12U)), *((System.Byte*)(((byte*)(guid)) + 13U)), *((System.Byte*)(((byte*)(guid)) + 14U)), *((System.Byte*)(((byte*)(guid)) + 15U)));
        return VarResult;
    }
}
