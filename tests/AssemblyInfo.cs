using Xunit;

// The code under test keeps process-wide state (ConfigurationManager.Instance, Messenger.Default).
[assembly: CollectionBehavior(DisableTestParallelization = true)]
