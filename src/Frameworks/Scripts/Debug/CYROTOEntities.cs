namespace CYROTOEntities
{
}
