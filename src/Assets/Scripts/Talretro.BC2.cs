namespace Talretro.BC2
{
}
