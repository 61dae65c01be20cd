/// <summary>
/// Imported by Stage04 and Stage05; nothing of it is used.
/// </summary>
namespace GameManagerExtension
{
}
