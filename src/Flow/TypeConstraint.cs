/*
 * Bit flags. AllPrimitive ORs 0x01 and 0x02 into 0x03, and All adds 0x04 to make 0x07.
 */
using System;

namespace Fenratro.Flow
{
	[Flags]
	public enum TypeConstraint
	{
		None = 0x00,
		Primitive = 0x01,
		UnityPrimitive = 0x02,
		UnityObject = 0x04,
		AllPrimitive = Primitive | UnityPrimitive,
		All = AllPrimitive | UnityObject,
	}
}
