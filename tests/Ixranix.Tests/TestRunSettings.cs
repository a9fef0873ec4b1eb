using Xunit;

// The Mono test host now and then crashes while loading types for test classes run in parallel,
// so the tests run one class at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
