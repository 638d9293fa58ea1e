// The engine stand-in keeps one world in static state, so the tests run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
