// The module managers keep per-company caches in static dictionaries without locks (as a single host
// process uses them), so the test classes run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
