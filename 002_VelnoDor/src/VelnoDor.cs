namespace VelnoDor
{
}
