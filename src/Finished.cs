/// <summary>
/// Completion callback passed to messages, dialogue and animations; null means nobody waits.
/// </summary>
public delegate void Finished();
