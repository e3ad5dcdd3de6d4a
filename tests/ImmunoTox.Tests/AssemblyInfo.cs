using Xunit;

// One process shares Application.Current, Device.PlatformServices and the providers' caches.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
