namespace Alvovio.Diag.Reporting
{
}
