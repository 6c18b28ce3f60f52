/*
 * Implements the macro compiler interface so that any request to compile a macro string fails with
 * an ApplicationException instead of producing a codeblock.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;

using Vulcan;
using Vulcan.VO;
using Vulcan.Runtime;
using VulcanVOSystemClasses;

///<exclude />
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class NoMacroCompiler : IMacroCompiler
{
	///<exclude />
	public virtual ICodeblock Compile(string cMacro, bool lOldStyle, System.Reflection.Module Module, ref Boolean lIsBlock)
	{
		throw new ApplicationException("Use of macro compiler is not supported! Rewrite?");
	}
}
