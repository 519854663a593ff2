namespace OBRAVO.Requests
{
}
