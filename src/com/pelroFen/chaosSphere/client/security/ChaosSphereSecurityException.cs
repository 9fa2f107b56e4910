/*
 * An Exception subclass that only forwards its message to the base constructor.
 */
using System;

namespace com.pelroFen.chaosSphere.client.security
{
	public class ChaosSphereSecurityException : Exception
	{
		public ChaosSphereSecurityException(string message) : base(message)
		{		
		}
	}
}
