/*
 * Declares a string-identified item and a linker that binds a value onto an object.
 */
using System;
namespace Fenratro.Data
{
	public interface IItem
	{
		String Id { get; }
	}

	public interface ILinker
	{
		void Link(object obj, object value);
	}
}
