/*
 * Resolves an assembly request from a DLL embedded as a manifest resource of the executing
 * assembly. Each outcome, null included, is cached by simple name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace HDP6600.DriverUI.utl;

public static class EmbeddedAssemblyLoader
{
	private static readonly Dictionary<string, Assembly> _libs = new Dictionary<string, Assembly>();

	public static Assembly FindAssembly(object sender, ResolveEventArgs args)
	{
		var asm = new AssemblyName(args.Name);
		string name = asm.Name;
		Assembly retVal;

		if (_libs.TryGetValue(name, out retVal))
		{
			return retVal;
		}

		string resourceName = typeof(EmbeddedAssemblyLoader).Namespace + ".Resources." + name + ".dll";

		using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
		{
			if (stream != null)
			{
				retVal = Assembly.Load(new BinaryReader(stream).ReadBytes((int)stream.Length));
			}
		}

		_libs[name] = retVal;

		return retVal;
	}
}
