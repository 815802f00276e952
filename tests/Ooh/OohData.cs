/*
 * Seeds the shared field rows and schedule entries for the OOH tests. Field deletes each row
 * before inserting it, so it can rerun, and it also clears every schedule and verified-inventory
 * row of checker 91601; tests therefore call Field before Schedule, or the entries they add would
 * be wiped. Schedule inserts one entry for that checker through bound parameters, where campaign
 * and verified may be null.
 */
namespace Tests.Ooh
{
    /// <summary>The field rows the app's tests read: checker 91601, vehicles 91601 (active) and 91602 (inactive),
    /// addresses 91601 (São Paulo) and 91602 (Rio), points 91601-91603, campaign 91601.</summary>
    public static class OohData
    {
        public static void Field()
        {
            // Point 91602 belongs to the inactive vehicle but sits at the same address as 91601,
            // and 91603 belongs to the active vehicle at the Rio address; the tests lean on these
            // pairings when filtering by vehicle state, address and distance.
            Db.Sql("OOH", @"DELETE FROM [mooh].[dbo].[Usuario] WHERE [IdUsuario] = 91601;
                DELETE FROM [mooh].[dbo].[Veiculo] WHERE [IdVeiculo] IN (91601, 91602);
                DELETE FROM [mooh].[dbo].[Endereco] WHERE [IdEndereco] IN (91601, 91602);
                DELETE FROM [mooh].[dbo].[EnderecoPontoOoh] WHERE [IdEnderecoPontoOoh] IN (91601, 91602);
                DELETE FROM [mooh].[dbo].[PontoOoh] WHERE [IdPontoOoh] IN (91601, 91602, 91603);
                DELETE FROM [mooh].[dbo].[Campanha] WHERE [IdCampanha] = 91601;
                DELETE FROM [mooh].[dbo].[Programacao] WHERE [IdVerificador] = 91601;
                DELETE FROM [mooh].[dbo].[InventarioVerificado] WHERE [IdVerificador] = 91601;
                INSERT INTO [mooh].[dbo].[Usuario] ([IdUsuario], [Nome], [Login], [Senha], [IdPerfil]) VALUES (91601, 'Checador 916', 'chk916@ooh.test', 's3nha', 6);
                INSERT INTO [mooh].[dbo].[Veiculo] ([IdVeiculo], [Descricao], [Ativo]) VALUES (91601, 'Painéis 916', 1), (91602, 'Inativo 916', 0);
                INSERT INTO [mooh].[dbo].[Endereco] ([IdEndereco], [Logradouro]) VALUES (91601, 'Avenida Paulista'), (91602, 'Avenida Atlântica');
                INSERT INTO [mooh].[dbo].[EnderecoPontoOoh] ([IdEnderecoPontoOoh], [IdEndereco], [Numero], [Latitude], [Longitude])
                    VALUES (91601, 91601, '1000', -23.5614, -46.6559), (91602, 91602, '200', -22.9711, -43.1822);
                INSERT INTO [mooh].[dbo].[PontoOoh] ([IdPontoOoh], [Descricao], [IdVeiculo], [IdEnderecoPontoOoh], [Telas])
                    VALUES (91601, 'Painel A 916', 91601, 91601, 2), (91602, 'Painel B 916', 91602, 91601, 1), (91603, 'Painel C 916', 91601, 91602, 4);
                INSERT INTO [mooh].[dbo].[Campanha] ([IdCampanha], [IdStatusCampanha], [IdVeiculo], [Titulo], [Anunciante])
                    VALUES (91601, 3, 91601, 'Campanha 916', 'Anunciante 916');");
        }

        /// <summary>A schedule entry of checker 91601.</summary>
        public static void Schedule(int id, int? campaign, int point, string date, string verified = null)
            => Db.Sql("OOH", @"INSERT INTO [mooh].[dbo].[Programacao] ([IdProgramacao], [IdVerificador], [IdCampanha], [IdPontoOoh], [DataProgramacao], [DataVerificacao])
                VALUES (@id, 91601, @campaign, @point, @date, @verified)", new { id, campaign, point, date, verified });
    }
}
