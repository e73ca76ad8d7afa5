/*
 * Loads an add-in library from a file path, creates the named type through its parameterless
 * constructor, and calls Initialize on it before returning it as an IPlugin.
 */
using System;
using System.Reflection;

namespace DrawingBoard
{
    public class PluginServices
    {
        public PluginServices()
        {
        }

        public static IPlugin GetPlugin(string fileName, string objectName)
        {
            Assembly assembly = Assembly.LoadFrom(fileName);

            IPlugin plugin = (IPlugin)Activator.CreateInstance(assembly.GetType(objectName));
            plugin.Initialize();
            return plugin;
        }
    }
}
