/*
 * Client side of a command mailbox: it opens a named mailbox and forwards command text through it,
 * optionally sharing the mailbox of a CommandServer in the same process. Encoding and server must
 * be set before Open, because Open copies them into the mailbox client at that point.
 */
using System.Diagnostics;
using System.Text;

namespace ClassLib
  {
  public class CommandClient
    {
    /// <summary>
    /// Define if we recieve events or not.
    /// </summary>
    public bool EventMode = true;              
 
    /// <summary>
    /// Shared mailbox between client and server.
    /// </summary>
    MailboxClientOld client = new MailboxClientOld();

    /// <summary>
    /// Encoding used when sending and recieving commands
    /// </summary>
    public Encoding encoding = Encoding.Unicode;

    /// <summary>
    /// A command server in the same process.
    /// Hence a client and a server within the same process.
    /// </summary>
    public CommandServer server = null;

    /// <summary>
    /// Constructor
    /// </summary>
    public CommandClient()
      {
      }

    /// <summary>
    /// Open a client on a given name.
    /// </summary>
    /// <param name="name"></param>
    public void Open(string name)
      {
      //
      // If we are using a local server.
      //
      if (server != null)
        client.server = server.server;  // Set the mailbox

      client.encoding = encoding;
      client.Open(name);
      }

    /// <summary>
    /// Start a process and wait until it has an id.
    /// </summary>
    /// <param name="filename"></param>
    /// <param name="timeout"></param>
    /// <returns></returns>
    public int OpenProcess(string filename, int timeout)
      {
      Process proc = Process.Start(filename);

      TimerX timer = new TimerX();

      // Polls every 50 ms until the process reports a non-zero id or TimerX says the timeout has
      // elapsed, and returns the id either way.
      while (proc.Id == 0 && !timer.Elapsed(timeout))
        System.Threading.Thread.Sleep(50);

      return proc.Id;
      }

    /// <summary>
    /// Send a command to the server.
    /// </summary>
    /// <param name="text">Syntax must be 'Command=command' or 'sync=command'.</param>
    /// <returns></returns>
    public string Command(string text)
      {
      return client.Command(text);
      }
    }
  }
