/// <summary>
/// Event handler signature taking the sender and a CreateUserCompletedEventArgs.
/// </summary>
public delegate void CreateUserCompletedEventHandler(object sender, CreateUserCompletedEventArgs e);
