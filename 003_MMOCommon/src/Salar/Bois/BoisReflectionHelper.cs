/*
 * Declares a two-argument generic delegate that is contravariant in its inputs and covariant in
 * its result.
 */
namespace Salar.Bois
{
		delegate TResult Function<in T1, in T2, out TResult>(T1 arg1, T2 arg2);
}
