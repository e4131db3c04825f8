// Every run starts the host and its server stand-in on the one port the settings asset names.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
