// The app keeps its data under the process's HOME folder, which each test sets: the tests run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
