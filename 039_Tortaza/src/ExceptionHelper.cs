/*
 * Walks an exception's InnerException chain and returns the deepest one; a ThreadAbortException
 * met among the inner exceptions is thrown instead of returned.
 */
using System;
using System.Resources;

namespace Tortaza
{
	public class ExceptionHelper
	{
		private ExceptionHelper()
		{
		}

		public static Exception GetInnermostException( Exception exception )
		{
			Exception currentException = exception;
			while ( currentException.InnerException != null )
			{
				currentException = currentException.InnerException;
				if ( currentException is System.Threading.ThreadAbortException )
				{
					throw currentException;
				}
			}
			return currentException;
		}
	}
}
