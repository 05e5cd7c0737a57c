using Xunit;

// Each job test class starts its own server; they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
