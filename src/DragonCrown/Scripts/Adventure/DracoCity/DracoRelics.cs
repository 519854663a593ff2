namespace DracoRelics
{
}
