/*
 * Hosts a named mailbox that answers text commands: Create attaches CommandCallback and the
 * encoding to the mailbox, Start runs it and Stop ends it. Each request is parsed as
 * newline-separated Key=Value lines, and only the first key chooses the action. The commands load,
 * exit, echo and info are answered here. Any other name is looked up as an exported function of
 * the loaded library on every request until it is found, and is then cached in mapCommands under
 * its exact key. The handler is called with the mailbox's raw request and response pointers, and
 * the response buffer is read back as a null-terminated ANSI string.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Text;

namespace ClassLib
  {
  public class CommandServer
    {
    /// <summary>
    /// Shared mailbox between client and server.
    /// </summary>
    public MailboxServerOld server = new MailboxServerOld(); 

    /// <summary>
    /// Encoding used when sending and recieving commands
    /// </summary>
    public Encoding encoding = Encoding.Unicode;

    /// <summary>
    /// Local dynamic library implementing command handlers.
    /// </summary>
    Dll dll = new Dll();

    /// <summary>
    /// Known commands.
    /// </summary>
    Dictionary<string, dgCommand> mapCommands = new Dictionary<string, dgCommand>();

    /// <summary>
    /// One of the shared commands.
    /// </summary>
    /// <param name="request">See MailboxServer</param>
    /// <param name="response">See MailboxServer</param>
    unsafe delegate void dgCommand(void* request, void* response);

    /// <summary>
    /// Holds the handler for the current request and is overwritten by every call that gets past
    /// the built-in commands.
    /// </summary>
    dgCommand fnCommand;

    /// <summary>
    /// Create a server with a given name.
    /// </summary>
    /// <param name="name"></param>
    /// <param name="size"></param>
    /// <returns></returns>
    public bool Create(string name, int size)
      {
      server.CallbackText = new MailboxServerOld.dgCallbackText(CommandCallback);
      server.encoding = encoding;
      return server.Create(name, size);
      }

    /// <summary>
    /// Start the server in its own thread.
    /// </summary>
    /// <returns></returns>
    public bool Start()
      {
      return server.Start();
      }

    /// <summary>
    /// Stop the server.
    /// </summary>
    /// <returns></returns>
    public bool Stop()
      {
      return server.Stop();
      }

    /// <summary>
    /// The supplied command
    /// 
    /// 1) Handles the built-in commands load, exit, echo and info.
    /// 2) Uses name matching to search for a compatible command in the shared library.
    /// 3) Returns 'unknown' if the command is not found.
    /// </summary>
    /// <param name="server"></param>
    /// <param name="text"></param>
    /// <returns></returns>
    public unsafe string CommandCallback(MailboxServerOld server, string text)
      {
      //
      // Split command to individual parts
      //
      MapStringToString map = new MapStringToString();
      // Carriage returns are dropped, so CRLF-separated and LF-separated input split the same way.
      map.Add(text.Replace("\r", ""), '\n', '=');

      string key = map.keys[0] ?? string.Empty; // 'key', empty for an empty command
      // Built-in names match in any letter case, and the reply repeats the key as sent, so ECHO=x
      // comes back as ECHO=x.
      string lkey = key.ToLower();    // lower case 'key'
      string word = map.values[0];    // 'value'
      //
      // Handle all known commands.
      //
      if (lkey == "load")
        {
        // The value names the library to load, and the reply is key=done or key=error.
        bool ok = dll.Load(word);
        return string.Format("{0}={1}", key, ok ? "done" : "error");
        }

      if (lkey == "exit")
        {
        // The mailbox is stopped before the reply is returned.
        server.Stop();
        return string.Format("{0}=done", key);
        }

      if (lkey == "echo")
        {
        int i = word.IndexOf('#');
        // Without a '#' number there is nothing to count: the text comes back as it is.
        if (i < 0)
          return string.Format("{0}={1}", key, word);
        // Text after the first '#' is read as a number and sent back one higher, so echo=ping#4
        // gives echo=ping#5. Text that is not a number is reported as an error and counts as 0, so
        // ping#x gives ping#1.
        int no = ConvertX.Int32(word.Substring(i + 1));
        return string.Format("{0}={1}#{2}", key, word.Substring(0, i), no + 1);
        }

      if (lkey == "info")
        {
        return string.Format("{0}=Process:{1}", key, Process.GetCurrentProcess().Id);
        }
      //
      // Check if it is a known command.
      //
      if (mapCommands.ContainsKey(key))
        fnCommand = mapCommands[key];
      else
        {
        //
        // Try get the requested command from the supplied DLL.
        //
        fnCommand = dll.ProcAddress(typeof(dgCommand), key) as dgCommand;

        //
        // If so add it to the list of commands to improves performance
        //
        if (fnCommand != null)
          mapCommands.Add(key, fnCommand);
        }
      //
      // If unknown we return here.
      //
      if (fnCommand == null)
        return string.Format("{0}=unknown", key);
      //
      // Execute the command.
      //
      fnCommand.Invoke(server.GetPointerRequest(8).ToPointer(), server.GetPointerResponse(8).ToPointer());
      //
      // Return the response as a string.
      //
      return Marshal.PtrToStringAnsi(server.GetPointerResponse(8));
      }
    }
  }
