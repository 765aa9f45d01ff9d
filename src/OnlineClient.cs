/*
 * Talks to a separate online server over a named mailbox, and Connect must succeed before any
 * request. Each request is a Command=Name line followed by CRLF-separated Key=Value lines, sent
 * with a 2000 ms reply timeout. Replies are split the same way into a MapStringToString and read
 * by upper-case keys such as IDENT, with numbers converted through ConvertX so unreadable values
 * become 0. The Add methods return the new ident or 0 when the send fails. The Get methods fill
 * their out parameters from the reply and return true only when the send worked and the reply's
 * status key is OK.
 */
using System;
using System.Windows.Forms;

namespace ClassLib
  {
  public class OnlineClient
    {
    /// <summary>
    /// Every request goes through this one mailbox client, opened by Connect.
    /// </summary>
    MailboxClient client = new MailboxClient();

    /// <summary>
    /// This public field is also what IsConnected returns, and it is set from the result of
    /// Connect.
    /// </summary>
    public bool isConnected = false;

    static public bool StartServer()
      {
      return true;
      }

    public bool Connect()
      {
      isConnected = client.Connect("TELVIRIX::OnlineServer", 4096, 5000);
      return isConnected;
      }

    public void Disconnect()
      {
      if (isConnected)
        {
        // The flag is cleared before the mailbox is closed, so a second Disconnect does nothing.
        isConnected = false;
        client.Disconnect();
        }
      }

    public bool IsConnected()
      {
      return isConnected;
      }

    static public IntPtr FindServer()
      {
      // Looks for a running server by its mailbox name, which is the name Connect uses with a
      // server prefix in front.
      return MailboxClient.FindServer("MailboxServer::TELVIRIX::OnlineServer");
      }

    public void Exit()
      {
      }

    public int AddLine(int port, int baudrate, int parity, int databits, int stopbits, int retries, int timeout, string name)
      {
      // For example, port 3 and baudrate 9600 produce Command=AddLine, then Port=3, Baudrate=9600
      // and so on, one per line.
      string send = "Command=AddLine" +
        "\r\nPort=" + port +
        "\r\nBaudrate=" + baudrate +
        "\r\nParity=" + parity +
        "\r\nDatabits=" + databits +
        "\r\nStopbits=" + stopbits +
        "\r\nRetries=" + retries +
        "\r\nTimeout=" + timeout + 
        "\r\nName=" + name;

      string reply;

      if (!client.Command(send, out reply, 2000))
      return 0;

      MapStringToString map = new MapStringToString();

      map.Add(reply.Replace("\r", ""), '\n', '=');

      // The ident the server assigned is read from the IDENT field of the reply.
      return ConvertX.Int32(map["IDENT"]);
      }

    public int AddDevice(int identline, int device, string type, string name)
      {
      string send = "Command=AddDevice" +
        "\r\nIdentLine=" + identline +
        "\r\nDevice=" + device +
        "\r\nType=" + type + 
        "\r\nName=" + name;

      string reply;

      if (!client.Command(send, out reply, 2000))
      return 0;

      MapStringToString map = new MapStringToString();

      map.Add(reply.Replace("\r", ""), '\n', '=');

      return ConvertX.Int32(map["IDENT"]);
      }

    public int AddItem(int identdevice, int address, string type, float offset, float factor, int cycletime, string name)
      {
        // Offset and factor are appended in the current culture's float format, so 0.5 goes out as
        // 0,5 in a comma culture.
        string send = "Command=AddItem" +
          "\r\nIdentDevice=" + identdevice +
          "\r\nAddress=" + address +
          "\r\nType=" + type + 
          "\r\nOffset=" + offset +
          "\r\nFactor=" + factor +
          "\r\nCycleTime=" + cycletime +
          "\r\nName=" + name;

      string reply;

      if (!client.Command(send, out reply, 2000))
      return 0;

      MapStringToString map = new MapStringToString();

      map.Add(reply.Replace("\r", ""), '\n', '=');

      return ConvertX.Int32(map["IDENT"]);
      }

    public int RemoveItem(int item)
      {
        string send = "Command=RemoveItem" +
          "\r\nIdent=" + item;

      string reply;

      if (!client.Command(send, out reply, 2000))
      return 0;

      MapStringToString map = new MapStringToString();
      map.Add(reply.Replace("\r", ""), '\n', '=');

      // Returns the given ident once the command was delivered and 0 when the send fails; the
      // reply's content does not change the result.
      return item;
      }

    public int RemoveAll()
      {
        string send = "Command=RemoveAll";

      string reply;

      if (!client.Command(send, out reply, 2000))
      return 0;

      MapStringToString map = new MapStringToString();
      map.Add(reply.Replace("\r", ""), '\n', '=');

      // Returns 1 when the command was delivered and 0 otherwise.
      return 1;
      }

    public bool GetLine(int index, out int ident, out int port, out int baudrate, out int parity, out int databits, out int stopbits, out int retries, out int timeout, out string name)
      {
      string send = "Command=GetLine\r\nIndex=" + index;
      string reply;
      bool ok = client.Command(send, out reply, 2000);

      MapStringToString map = new MapStringToString();
      map.Add(reply.Replace("\r", ""), '\n', '=');

      // The GETLINE field carries the status. The out values are filled from the reply even when
      // the status is not OK, with unreadable numbers becoming 0.
      string check = map["GETLINE"];

      ident = ConvertX.Int32(map["IDENT"]);
      port = ConvertX.Int32(map["PORT"]);
      baudrate = ConvertX.Int32(map["BAUDRATE"]);
      parity = ConvertX.Int32(map["PARITY"]);
      databits = ConvertX.Int32(map["DATABITS"]);
      stopbits = ConvertX.Int32(map["STOPBITS"]);
      retries = ConvertX.Int32(map["RETRIES"]);
      timeout = ConvertX.Int32(map["TIMEOUT"]);
      name = map["NAME"];

      return ok && check == "OK";
      }

    public bool GetDevice(int index, out int ident, out int identLine, out int device, out string type, out string name)
      {
      string send = "Command=GetDevice\r\nIndex=" + index;
      string reply;
      bool ok = client.Command(send, out reply, 2000);

      MapStringToString map = new MapStringToString();
      map.Add(reply.Replace("\r", ""), '\n', '=');

      string check = map["GETDEVICE"];

      ident = ConvertX.Int32(map["IDENT"]);
      identLine = ConvertX.Int32(map["IDENTLINE"]);
      device = ConvertX.Int32(map["DEVICE"]);
      type = map["TYPE"];
      name = map["NAME"];

      return ok && check == "OK";
      }

    public bool GetItem(int index, out int ident, out int identDevice, out int address, out string type, out float offset, out float factor, out int cycleTime, out string name)
      {
      string send = "Command=GetItem\r\nIndex=" + index;
      string reply;
      bool ok = client.Command(send, out reply, 2000);

      MapStringToString map = new MapStringToString();
      map.Add(reply.Replace("\r", ""), '\n', '=');

      string check = map["GETITEM"];

      ident = ConvertX.Int32(map["IDENT"]);
      identDevice = ConvertX.Int32(map["IDENTDEVICE"]);
      address = ConvertX.Int32(map["ADDRESS"]);
      type = map["TYPE"];
      // ConvertX.Single accepts both '.' and the local separator, so values sent by AddItem in
      // either form read back correctly.
      offset = ConvertX.Single(map["OFFSET"]);
      factor = ConvertX.Single(map["FACTOR"]);
      cycleTime = ConvertX.Int32(map["CYCLETIME"]);
      name = map["NAME"];
      return ok && check == "OK";
      }

    public int Start()
      {
      string send = "Command=Start";

      string reply;

      if (!client.Command(send, out reply, 2000))
      return 0;

      MapStringToString map = new MapStringToString();
      map.Add(reply.Replace("\r", ""), '\n', '=');

      return 1;
      }

    public int Stop()
      {
      // Unlike the other requests, any exception while sending is caught here and reported as 0.
      try
        {
        string send = "Command=Stop";

        string reply;

        if (!client.Command(send, out reply, 2000))
          return 0;

        MapStringToString map = new MapStringToString();
        map.Add(reply.Replace("\r", ""), '\n', '=');


        return 1;
        }
      catch
        {
        return 0;
        }
      }

    public object GetItemData(int ident)
      {
        // The ident is sent under the key Items, and the value comes back under ITEMS.
        string send = "Command=GetItemData\r\nItems=" + ident;
        
        string reply;

        if (!client.Command(send, out reply, 2000))
          return null;

        MapStringToString map = new MapStringToString();

        map.Add(reply.Replace("\r", ""), '\n', '=');

        string items = map["ITEMS"];
        // A reply of UNKNOWN yields the fixed value -31500. Otherwise the text is parsed silently,
        // so bad text gives 0, and the float is returned boxed as an object; the method returns
        // null when the send failed.
        if (items == "UNKNOWN")
          return -31500.00F;

        return ConvertX.Single(items, false);
      }

    public int SetDatabase(string name)
      {
      return 1;
      }
    }
  }
