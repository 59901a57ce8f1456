/*
 * Checks that Singleton<T>.Instance yields one non-null object, the same on every read, for a type
 * with a private constructor, and throws SingletonException for a type with a public one.
 */
using Xunit;

public class SingletonTests
{
	public class WithPrivateConstructor
	{
		private WithPrivateConstructor() { }
	}

	public class WithPublicConstructor
	{
		public WithPublicConstructor() { }
	}

	[Fact]
	public void InstanceIsBuiltOnceThroughThePrivateConstructor()
	{
		WithPrivateConstructor first = Singleton<WithPrivateConstructor>.Instance;

		Assert.NotNull(first);
		// The second read must return the very same reference, not a new object.
		Assert.Same(first, Singleton<WithPrivateConstructor>.Instance);
	}

	[Fact]
	public void ClassWithoutPrivateConstructorIsRefused()
	{
		Assert.Throws<SingletonException>(() => Singleton<WithPublicConstructor>.Instance);
	}
}
