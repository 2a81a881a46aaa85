/*
 * Logs NewPay's start, naming the host terminal, and its stop; Run leaves the subscription stack
 * untouched and reads NewPay's own PluginContext, whose Initialize must have run or Operations is
 * null.
 */
using System;
using System.Collections.Generic;
using Serilog;

namespace Plugin.NewPay
{
    /// <summary>
    /// Starts and stops NewPay.
    /// </summary>
    public static class Main
    {
        public static void Run(Stack<IDisposable> subscriptions)
        {
            var terminal = PluginContext.Operations.GetHostTerminal();
            Log.Information("NewPay started on terminal {TerminalName}", terminal.Name);
        }

        public static void Stop()
        {
            Log.Information("NewPay stopped");
        }
    }
}
