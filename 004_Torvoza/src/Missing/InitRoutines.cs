using System;

// Init routines of the two VO libraries the client links (Resources: the client's resource
// library; vorightSLE: the right-aligned SingleLineEdit library). Start calls each library's init
// routine before the first GUI call; neither library declares INIT procedures, so the routines
// have nothing to run.
namespace Resources
{
    public static class Functions
    {
        public static void __n9f7b49565799606c48825301()
        {
        }
    }
}

namespace vorightSLE
{
    public static class Functions
    {
        public static void __n9f7b49565799606c48825301()
        {
        }
    }
}
