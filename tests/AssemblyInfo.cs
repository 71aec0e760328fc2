using Xunit;

// The process tests share the server's port and the built data folder: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
