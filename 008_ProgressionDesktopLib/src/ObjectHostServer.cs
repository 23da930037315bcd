/*
 * Hosts a type from a loaded assembly as a .NET Remoting singleton over a loopback-only TCP
 * channel, alongside a control object that can end hosting. The constructor reuses the named
 * channel if one is already registered, otherwise creates it, then loads the assembly, finds the
 * type and registers both services. MakeAvailable blocks the calling thread until Stop sets the
 * shared event.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Threading;

using Tortaza;

namespace ProgressionDesktopLib
{
  public class ObjectHostServer
  {
    private const string HostChannel = "ObjectHostChannel";

    ManualResetEvent m_waitForStopSignal;

    // constructor
    public ObjectHostServer(string objectDll, string objectName, string serverPort, string clientPort)
    {
      IChannel channel = ChannelServices.GetChannel(HostChannel);

      if (channel == null)
      {
        BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
        // The Low filter level limits which types the binary formatter will deserialize from
        // incoming calls.
        serverProvider.TypeFilterLevel = TypeFilterLevel.Low;

        // create a channel property collection
        IDictionary channelProperties = new Hashtable();
        channelProperties["name"] = HostChannel;
        channelProperties["port"] = (int)(SettingsConverter.ConvertToNumber(serverPort));
        channelProperties["bindTo"] = "127.0.0.1";
        // Together with the loopback bind, this accepts only connections from this machine.
        channelProperties["rejectRemoteRequests"] = true;

        channel = new TcpChannel(channelProperties, new BinaryClientFormatterSinkProvider(), serverProvider);
        ChannelServices.RegisterChannel(channel);
        // On Mono a listener left blocked in accept can hold the process's exit
        AppDomain.CurrentDomain.ProcessExit += delegate { ChannelServices.UnregisterChannel(channel); };
      }

      // look for server given object name
      Assembly assembly = Assembly.LoadFile(objectDll);
      AppDomain domain = AppDomain.CurrentDomain;
      domain.AppendPrivatePath("Plugins");

      Type listenerObject = null;
      // Matching uses the simple name only, so the first type GetTypes returns with that name is
      // used, whatever its namespace.
      foreach (Type type in assembly.GetTypes())
      {
        if (objectName == type.Name)
        {
          listenerObject = type;
          break;
        }
      }

      if (listenerObject == null)
        return;

      // The object name doubles as the endpoint URI, and Singleton mode has one instance serve
      // every client call.
      RemotingConfiguration.RegisterWellKnownServiceType(listenerObject, objectName, WellKnownObjectMode.Singleton);
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(ObjectHostServerControl), typeof(ObjectHostServerControl).Name, WellKnownObjectMode.Singleton);
      // This static hand-off lets the control instance that remoting creates reach this server.
      ObjectHostServerControl.Host = this;

      Progress.Instance.Step("Object Host Started");
      m_waitForStopSignal = new ManualResetEvent(false);
    }

    //member functions
    //////////////////
    public void MakeAvailable()
    {
      // The event is manual-reset, so once Stop sets it this wait and any later waits return at
      // once.
      m_waitForStopSignal.WaitOne();
    }

    public void Stop()
    {
      m_waitForStopSignal.Set();
    }
  }
}
