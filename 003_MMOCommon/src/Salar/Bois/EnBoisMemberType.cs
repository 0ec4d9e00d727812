/*
 * Internal enum of member kinds: Object, Property or Field.
 */
using System;

namespace Salar.Bois
{
		enum EnBoisMemberType
		{
			Object,
			Property,
			Field
		}
}
