// The game keeps its settings (GAME_SERVER, GAME_DATA_DIR) and its singletons process-wide, so
// the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
