/*
 * Runs the application singleton with the command-line arguments, disposes it, and logs any
 * exception instead of letting it escape Main.
 */
using System;

namespace CSServiceProvider
{
    class Entry
    {       
        static void Main(string[] args)
        {
            Log.Info("Main");
            try
            {
                Program app = Program.Instance;
                app.Run(args);
                app.Dispose();
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }
        }
    }
}
