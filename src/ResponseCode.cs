/// <summary>
/// Result codes: OK is zero, apart from Success, and the rest share HTTP status numbers.
/// </summary>
public enum ResponseCode
{
    OK = 0,
    Success = 200,
    Invalid = 400,
    NotAuthorized = 401,
    Server = 500
}
