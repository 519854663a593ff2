namespace DracoCity
{
}
