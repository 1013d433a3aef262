using Xunit;

// The engine stand-in keeps one global scene and clock, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
