/*
 * Remotely callable singleton that stops the host: Stop forwards to the server assigned through
 * the static Host setter and does nothing before one is set.
 */
using System;

namespace ProgressionDesktopLib
{
  public class ObjectHostServerControl : MarshalByRefObject
  {
    static ObjectHostServer s_host = null;

    // properties
    /////////////
    public static ObjectHostServer Host { set { s_host = value; } }

    // constructor
    //////////////
    public ObjectHostServerControl() { }

    // member functions
    ///////////////////
    public void Stop()
    {
      if (s_host == null)
        return;

      s_host.Stop();
    }
  }
}
