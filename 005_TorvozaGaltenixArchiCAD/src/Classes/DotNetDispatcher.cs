/*
 * Wraps managed operations so that no exception escapes to the caller. Each ExecuteSafely runs its
 * operation and returns true with the outputs on success. On any exception it passes the exception
 * to ErrorHandler, sets the outputs to fallback values and returns false. The generic forms return
 * either one value directly or two values through a ResultContainer.
 */
using System;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    public static class DotNetDispatcher
    {
        public static bool ExecuteSafely(Action operation, out string errMsg)
        {
            try
            {
                operation();
            }
            catch (Exception err)
            {
                ErrorHandler.HandleException(err);
                // Only an AddOnException's message is passed back. Any other exception yields an
                // empty errMsg, and its details go only to ErrorHandler.
                errMsg = err is AddOnException ? err.Message : string.Empty;
                return false;
            }
            errMsg = string.Empty;
            return true;
        }        
    }

    public static class DotNetDispatcher<TOutType>
    {
        public static bool ExecuteSafely(Func<TOutType> operation, out TOutType firstOutParam, out string errMsg)
        {
            try
            {
                errMsg = string.Empty;
                firstOutParam = operation();
            }
            catch (Exception err)
            {
                ErrorHandler.HandleException(err);
                errMsg = err is AddOnException ? err.Message : string.Empty;
                // For example, with TOutType string the boxed empty string passes the is test, so
                // the fallback is string.Empty cast through CastTo. With int the test fails and
                // the fallback is 0.
                firstOutParam = (object)string.Empty is TOutType ? string.Empty.CastTo<TOutType>() : default(TOutType);
                return false;
            }
            return true;
        }
    }

    public static class DotNetDispatcher<TOutType1, TOutType2>
    {
        /// <summary>
        /// Carries two results out of one operation. The single-argument constructor leaves
        /// SecondOutParam at its default.
        /// </summary>
        public struct ResultContainer
        {
            public TOutType1 FirstOutParam;
            public TOutType2 SecondOutParam;

            public ResultContainer(
                TOutType1 firstParam)
            {
                FirstOutParam = firstParam;
                SecondOutParam = default(TOutType2);
            }

            public ResultContainer(
                TOutType1 firstParam,
                TOutType2 secondParam)
            {
                FirstOutParam = firstParam;
                SecondOutParam = secondParam;
            }
        } 

        /// <summary>
        /// Both outputs are read only after the operation has returned a complete container, so an
        /// exception never leaves one output set and the other not. The catch then sets both
        /// outputs to their defaults.
        /// </summary>
        public static bool ExecuteSafely(Func<ResultContainer> operation, out TOutType1 firstOutParam, out TOutType2 secondOutParam, out string errMsg)
        {
            try
            {
                errMsg = string.Empty;
                var result = operation();
                firstOutParam = result.FirstOutParam;
                secondOutParam = result.SecondOutParam;
            }
            catch (Exception err)
            {
                ErrorHandler.HandleException(err);
                errMsg = err is AddOnException ? err.Message : string.Empty;
                firstOutParam = default(TOutType1);
                secondOutParam = default(TOutType2);
                return false;
            }
            return true;
        }
    }
}
