/*
 * Marks exceptions whose messages are meant for display, and offers helpers that flatten an
 * InnerException chain into newline-separated text.
 */
using System;

namespace Pridavex.SB.ServerInclude
{
    public class KException : Exception
    {
        public KException() : base() { }
        public KException(string message) : base(message) { }
        public KException(string message, Exception inner) : base (message, inner) { }

        /// <summary>
        /// Walks the InnerException chain and keeps only the KException messages, each followed by
        /// a newline. A chain with none yields an empty string, which callers use as the signal to
        /// fall back.
        /// </summary>
        public static string GetIxlarenMessages(Exception exception)
        {
            string toReturn = string.Empty;

            while (exception != null)
            {
                if (exception is KException)
                {
                    toReturn += exception.Message;
                    toReturn += "\n";
                }

                exception = exception.InnerException;
            }

            return toReturn;
        }


        /// <summary>
        /// Walks the chain the same way but keeps every message, outermost first, each followed by
        /// a newline.
        /// </summary>
        public static string GetNestedMessages(Exception exception)
        {
            string toReturn = string.Empty;

            while (exception != null)
            {
                toReturn += exception.Message;
                toReturn += "\n";
                
                exception = exception.InnerException;
            }

            return toReturn;
        }
        
    }
}
