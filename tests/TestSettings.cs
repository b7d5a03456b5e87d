// The tests share the Proc folder, the registry and the working directory, so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
