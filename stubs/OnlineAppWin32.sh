#!/bin/sh
# Stand-in for OnlineAppWin32.exe, the online server program that ModbusClient.StartServer starts.
# The stand-in server lives in libonline.so (the ModbusWin32.dll and MailboxWin32.dll stand-in).
echo "OnlineAppWin32.exe stand-in: the online server is simulated in libonline.so; nothing to run."
