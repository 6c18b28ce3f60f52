/*
 * Holds either a value or nothing. Existing rejects null, so HasValue being true always means a
 * non-null value; reading Value on a Missing instance runs the default delegate and throws
 * InvalidOperationException.
 */
using System;

namespace Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts {
    public class Maybe<T> {

        private Func<T> returnValue = () => {
            throw new InvalidOperationException("The value is not defined.");
        };

        private Maybe() {}

        public bool HasValue { get; private set; }
        public T Value => returnValue.Invoke();

        public static Maybe<T> Existing(T value) {
            if(value == null) throw new ArgumentNullException(nameof(value));
            return new Maybe<T>{ HasValue = true, returnValue = () => value };
        }

        public static Maybe<T> Missing() {
            return new Maybe<T>{ HasValue = false };
        }

        /// <summary>
        /// The fallback is invoked only when no value is held.
        /// </summary>
        public T GetValueOrFallback(Func<T> fallback) {
            if (!HasValue) {
                return fallback();
            }
            return returnValue();
        }
    }
}
