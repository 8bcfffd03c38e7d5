/*
 * Declares the callback signature that NameGenerator uses to raise NameResolve.
 */
namespace C1.Data
{
	internal delegate void NameResolveHandler(object sender, LoadAttemptEventArgs e);
}
