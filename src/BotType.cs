/// <summary>
/// Bot kinds with explicit int values: citizen, policeman and dog.
/// </summary>
public enum BotType : int {

    CITIZEN = 0,

    POLICEMAN = 1,

    DOG = 2,
}
