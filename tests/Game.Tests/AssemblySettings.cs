// The engine stand-in holds global state (scene, frame loop, prefs): tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
