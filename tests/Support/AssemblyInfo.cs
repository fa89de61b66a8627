using Xunit;

// Mono's Windows Forms takes one UI thread at a time, and the GameHallServer tests share port 5151.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
