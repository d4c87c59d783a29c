/*
 * Reads and writes two-byte TLS 1.3 alerts, and builds objects that report how many bytes are
 * waiting to be read from a socket or channel. The factories on ptwwx probe the given object's
 * type in a fixed order: a socket extension's Available, then a plain Socket's Available, and
 * otherwise a shared provider that always reports zero. Every factory result passes through the
 * replaceable yvikk hook. The file also has a per-type thread-safe counter and a debug event
 * record whose raising is compiled in only under SSH_CHECKED_BUILD.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Net.Sockets;
using System.Threading;
using System.Diagnostics;
using pririvia;
using System.Net.Cache;
using System.IO.Compression;

namespace pririvia
{
  internal class larry
  {
    /// <summary>
    /// Consumes exactly two bytes, with no length prefix. The first byte becomes the alert level
    /// and the second the description, and both are cast without range checks. Any reader whose
    /// kmzrg is not 2 is rejected before anything is read.
    /// </summary>
    public virtual Tls13Alert trcjr(BigEndianDataReader bigEndianReader)
    {
      if (bigEndianReader == null)
      {
        throw new ArgumentNullException("bigEndianReader");
      }
      if (bigEndianReader.kmzrg != 2)
      {
        throw new Rebex.Net.Tls13.Tls13SyntaxException("Unexpected alert size.");
      }

      byte value = bigEndianReader.chgzi();
      Tls13AlertDescription vwzav = (Tls13AlertDescription)bigEndianReader.chgzi();

      return new Tls13Alert((Tls13AlertLevel)value, vwzav, wjvwa.ijvlv);
    }
  }
  internal class pgucq
  {
    /// <summary>
    /// Writes only the two bytes aiazr then dmuvu, each truncated to a byte, with no header or
    /// length.
    /// </summary>
    public virtual void mojwk(Tls13Alert alert, PacketStream rawPacket)
    {
      if (alert == null)
      {
        throw new ArgumentNullException("alert");
      }

      if (rawPacket == null)
      {
        throw new ArgumentNullException("rawPacket");
      }

      rawPacket.zzlll((byte)alert.aiazr);
      rawPacket.zzlll((byte)alert.dmuvu);
    }
  }
  /// <summary>
  /// Holds two provider slots, and kcdcu asks the first one that is not null.
  /// </summary>
  internal class ptwwx : vmgjl
  {
    private vmgjl primaryProvider;
    private vmgjl secondaryProvider;
    private string descriptionFormat = "DefaultAvailableProvider: Primary provider- {0} : Secondary provider: {1}";
    /// <summary>
    /// Both slots start at the shared zero provider, so kcdcu returns 0 until a slot is set.
    /// </summary>
    public ptwwx()
    {
      this.primaryProvider = xmkba.ubzfb;
      this.secondaryProvider = xmkba.ubzfb;
    }
    public ptwwx(vmgjl initialProvider)
    {
      if (initialProvider == null)
      {
        throw new ArgumentNullException("initialProvider");
      }
      // Both slots get the same provider, so clearing only one slot still leaves kcdcu a real
      // source.
      primaryProvider = secondaryProvider = initialProvider;
    }
    /// <summary>
    /// Identity by default, and every static factory below passes its new instance through this
    /// hook before returning it.
    /// </summary>
    private static Func<ptwwx, ptwwx> providerDecorator = provider => provider;
    public static Func<ptwwx, ptwwx> yvikk
    {
      get
      {
        return providerDecorator;
      }
      set
      {
        // Assigning null restores identity, so the factories never invoke a null delegate.
        providerDecorator = value ?? (provider => provider);
      }
    }
    public virtual vmgjl idxec
    {
      get
      {
        return primaryProvider;
      }
      set
      {
        primaryProvider = value;
      }
    }
    public virtual vmgjl heacn
    {
      get
      {
        return secondaryProvider;
      }
      set
      {
        secondaryProvider = value;
      }
    }
    public virtual Task<int> kcdcu()
    {
      // For example, with idxec set to null and heacn set to a socket provider, the socket's count
      // is returned. If both are null, the result is 0 from the shared zero provider.
      return (idxec ?? heacn ?? xmkba.ubzfb).kcdcu();
    }
    public String gmkam
    {
      get
      {
        return StringUtil.Format(descriptionFormat, idxec, heacn);
      }
    }
    private class SocketExtAvailableProvider : vmgjl
    {
      private const string ProviderName = "SocketExtAvailableProvider";

      private readonly Rebex.Net.ISocketExt socketExt;

      public SocketExtAvailableProvider(Rebex.Net.ISocketExt socketExt)
      {
        if (socketExt == null)
        {
          throw new ArgumentNullException("socketExt");
        }

        this.socketExt = socketExt;
      }

      public Task<int> kcdcu()
      {
        // Available is sampled once when kcdcu is called, and the task is already complete. Later
        // arrivals need a new call.
        return TaskExtensions.ToCompletedTask<int>(socketExt.Available);
      }

      public string gmkam
      {
        get
        {
          return ProviderName;
        }
      }

      public static vmgjl Create(Rebex.Net.ISocketExt socketExt)
      {
        return new SocketExtAvailableProvider(socketExt);
      }
    }
    private class NetSocketAvailableProvider : vmgjl
    {
      private const string ProviderName = "NetSocketAvailableProvider";

      private readonly Socket socket;

      public NetSocketAvailableProvider(Socket _socket)
      {
        if (_socket == null)
        {
          throw new ArgumentNullException("_socket");
        }

        this.socket = _socket;
      }

      public Task<int> kcdcu()
      {
        // Same as the extension provider: a completed task holding the Socket's count at the
        // moment of the call.
        return TaskExtensions.ToCompletedTask<int>(socket.Available);
      }

      public string gmkam
      {
        get
        {
          return ProviderName;
        }
      }

      public static vmgjl Create(Socket socket)
      {
        return new NetSocketAvailableProvider(socket);
      }
    }
    public static ptwwx vuukd(ISocketChannel channel)
    {
      if (channel == null)
      {
        throw new ArgumentNullException("channel");
      }

      vmgjl availableProvider = FromChannel(channel);

      return yvikk(new ptwwx(availableProvider));
    }

    /// <summary>
    /// The checks run in order, so an object that is both an ISocketExt and a zvoxc uses the
    /// extension path. Anything unrecognised falls back to zero instead of throwing.
    /// </summary>
    public static ptwwx xweoo(Rebex.Net.ISocket socket)
    {
      if (socket == null)
      {
        throw new System.ArgumentNullException("socket");
      }

      Rebex.Net.ISocketExt iSocketEx = socket as Rebex.Net.ISocketExt;
      if (iSocketEx != null)
      {
        return yvikk(new ptwwx(ptwwx.SocketExtAvailableProvider.Create(iSocketEx)));
      }

      zvoxc socketAdapter = socket as zvoxc;
      if (socketAdapter != null)
      {
        vmgjl availableProvider = FromSocketAdapter(socketAdapter);
        return yvikk(new ptwwx(availableProvider));
      }

      return yvikk(new ptwwx(xmkba.ubzfb));
    }
    public static ptwwx bpxgd(vmgjl provider)
    {
      return yvikk(new ptwwx(provider));
    }

    private static vmgjl FromChannel(ISocketChannel channel)
    {

      // A channel that is itself a provider is used as is, without wrapping.
      vmgjl availableProvider = channel as vmgjl;
      if (availableProvider != null)
      {
        return availableProvider;
      }

      zvoxc socketAdapter = channel as zvoxc;
      if (socketAdapter != null)
      {
        return FromSocketAdapter(socketAdapter);
      }

      return xmkba.ubzfb;
    }

    private static vmgjl FromSocketAdapter(zvoxc socket)
    {
      // Preference order: qvbad viewed as ISocketExt, then opbnk as a Socket, then the zero
      // provider. Each later step is only consulted through vxgwc or gltzr when the earlier
      // Optional has no value.
      Optional<vmgjl> availableProvider = zoozl.nzpfb<Rebex.Net.ISocketExt, vmgjl>(
          zoozl.nzpfb<Rebex.Net.ISocket, Rebex.Net.ISocketExt>(socket.qvbad, item => item as Rebex.Net.ISocketExt),
          SocketExtAvailableProvider.Create);
      availableProvider = availableProvider.vxgwc(() => zoozl.nzpfb<Socket, vmgjl>(socket.opbnk, NetSocketAvailableProvider.Create));
      return availableProvider.gltzr(() => xmkba.ubzfb);
    }
  }
  internal class xmkba : vmgjl
  {
    private const string ProviderName = "ZeroDataAvailableProvider";
    public xmkba() { }
    /// <summary>
    /// One shared instance serves as the fallback for every path above, and it always reports 0.
    /// </summary>
    private static readonly xmkba instance = new xmkba();
    public static xmkba ubzfb
    {
      get
      {
        return instance;
      }
    }
    public Task<int> kcdcu()
    {
      return TaskHelper.ZeroTask;
    }

    public string gmkam
    {
      get
      {
        return ProviderName;
      }
    }
  }
  internal static class vnfsv<T0>
  {
    private static int counter;
    public static int peaxw()
    {
      // Each closed type vnfsv<T> has its own static counter. Concurrent callers get distinct
      // values, starting at 1, and past int.MaxValue the value wraps to int.MinValue.
      return Interlocked.Increment(ref vnfsv<T0>.counter);
    }
  }
  internal struct rbedp
  {
    public enum njqgj
    {
      ikrxm=0,
      wtmvl,
      hovqp
    }
    private njqgj kind;
    private object sender;
    private object userData;
    private rbedp(object cnwxm0, njqgj zpqjw0, object ymuqh0)
    {
      // Clears every field before the assignments, satisfying the struct's definite-assignment
      // rule.
      this = default(rbedp);
      this.sender = cnwxm0;
      this.userData = ymuqh0;
      this.kind = zpqjw0;
    }
    public njqgj zpqjw
    {
      get
      {
        return kind;
      }
      private set
      {
        kind = value;
      }
    }
    public object cnwxm
    {
      get
      {
        return sender;
      }
      private set
      {
        sender = value;
      }
    }
    public object ymuqh
    {
      get
      {
        return userData;
      }
      private set
      {
        userData = value;
      }
    }

    /// <summary>
    /// Calls to this method are dropped unless SSH_CHECKED_BUILD is defined where they are made.
    /// </summary>
    [Conditional("SSH_CHECKED_BUILD")]
    public static void rqeiz(object sender, njqgj kind, object userData)
    {
      // Copying the handler into a local first means another thread setting swfkw to null after
      // the check cannot cause a null call.
      Action<rbedp> action = swfkw;
      if (action == null)
      {
        return;
      }
      rbedp item = new rbedp(sender, kind, userData);
      action(item);
    }

    public static bool evajl
    {
      get
      {
        // Always false, whatever swfkw holds.
        return false;
      }
    }

    /// <summary>
    /// Shared by all callers with no locking. The last assignment wins, and null disables raising.
    /// </summary>
    private static Action<rbedp> handler;
    public static Action<rbedp> swfkw
    {
      get
      {
        return handler;
      }
      set
      {
        handler = value;
      }
    }
  }
}
