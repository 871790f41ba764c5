// The engine stand-in keeps its scene, time and settings in statics: one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
