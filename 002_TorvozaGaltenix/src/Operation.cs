/*
 * Declares three operation kinds whose ordinals follow declared order: 0, 1 and 2.
 */
namespace Torvoza.Galtenix {
    public enum Operation {
        DELETE, INSERT, EQUAL
    }
}
