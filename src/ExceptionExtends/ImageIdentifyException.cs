/*
 * Exception type that carries only a message string, passed on to Exception.
 */
using System;

namespace Zallavo.SemiFramework.DefaultConfig.ExceptionExtends
{
    public class ImageIdentifyException : Exception
    {
        public ImageIdentifyException(string message) : base(message)
        {
        }
    }
}
