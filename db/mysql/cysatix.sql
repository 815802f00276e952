-- Schema of the MySQL database `cysatix`: the database behind the `MySQL` setting
-- (BaseRepository.ConnectionMySQL()), also named `cysatix.<table>` by the queries run on
-- ConnectionMySQLQuavomex(). Only the tables and columns the queries of 002_Repository read or write.
-- Run once on an empty database.

-- Geography

CREATE TABLE geo_regions (
  cod_region INT NOT NULL,
  region VARCHAR(100),
  PRIMARY KEY (cod_region)
);

CREATE TABLE geo_uf_cods (
  cod_uf INT NOT NULL,
  uf CHAR(2),
  estado VARCHAR(100),
  cod_region INT,
  PRIMARY KEY (cod_uf)
);

CREATE TABLE geo_lat_long_city_br (
  id INT NOT NULL,
  cod_uf INT,
  cod_municipio INT,
  municipio VARCHAR(150),
  PRIMARY KEY (id)
);

CREATE TABLE geo_city (
  cod_estado INT,
  cod_regiao INT
);

-- Types and domains

CREATE TABLE circulacao (
  codCirculacao INT NOT NULL,
  descricaoCirculacao VARCHAR(100),
  PRIMARY KEY (codCirculacao)
);

CREATE TABLE tipo_circulacao (
  codTipoCirculacao INT NOT NULL,
  descricaoTipoCirculacao VARCHAR(100),
  PRIMARY KEY (codTipoCirculacao)
);

CREATE TABLE tipo_movimento (
  codTipoMovimento INT NOT NULL,
  descricaoTipoMovimento VARCHAR(100),
  PRIMARY KEY (codTipoMovimento)
);

CREATE TABLE tipo_periodicidade (
  codTipoPeriodicidade INT NOT NULL,
  descricaoTipoPeriodicidade VARCHAR(100),
  qtdeMes INT,
  PRIMARY KEY (codTipoPeriodicidade)
);

CREATE TABLE tipo_publicacao (
  codTipoPublicacao INT NOT NULL,
  descricaoCodTipoPublicacao VARCHAR(100),
  PRIMARY KEY (codTipoPublicacao)
);

CREATE TABLE tipo_contribuicao (
  codContribuicao INT NOT NULL,
  dsContribuicao VARCHAR(100),
  PRIMARY KEY (codContribuicao)
);

CREATE TABLE perfil_consumo (
  codPerfilConsumo INT NOT NULL,
  descricaoConsumo VARCHAR(100),
  PRIMARY KEY (codPerfilConsumo)
);

CREATE TABLE tb_categoria_publica (
  Id INT NOT NULL,
  ds_categoria VARCHAR(100),
  PRIMARY KEY (Id)
);

CREATE TABLE tb_subcategoria_publica (
  Id INT NOT NULL,
  id_categoria INT,
  ds_subcategoria VARCHAR(100),
  PRIMARY KEY (Id)
);

-- Publishers and titles (filled by the import from `quavomex`)

CREATE TABLE filiado_impresso (
  codFiliado INT NOT NULL,
  nomeFiliado VARCHAR(255),
  cnpj VARCHAR(20),
  site VARCHAR(255),
  email VARCHAR(255),
  codUf INT,
  codCidade INT,
  logradouro VARCHAR(100),
  nomeLogradouro VARCHAR(255),
  numero VARCHAR(20),
  complemento VARCHAR(255),
  bairro VARCHAR(255),
  cep VARCHAR(10),
  status CHAR(1),
  PRIMARY KEY (codFiliado)
);

CREATE TABLE filiado_consumo (
  codFiliado INT NOT NULL,
  nomeFiliado VARCHAR(255),
  cnpj VARCHAR(20),
  site VARCHAR(255),
  email VARCHAR(255),
  catContribuicao INT,
  catCENP VARCHAR(50),
  codPerfilConsumo INT,
  estado1 INT,
  estado2 INT,
  estado3 INT,
  codUf INT,
  codCidade INT,
  logradouro VARCHAR(100),
  nomeLogradouro VARCHAR(255),
  numero VARCHAR(20),
  complemento VARCHAR(255),
  bairro VARCHAR(255),
  cep VARCHAR(10),
  status CHAR(1),
  PRIMARY KEY (codFiliado)
);

CREATE TABLE publicacao (
  codPublicacao INT NOT NULL,
  codFiliado INT,
  codTipoPublicacao INT,
  codCirculacao INT,
  codTipoPeriodicidade INT,
  nomePublicacao VARCHAR(255),
  codCategoriaAnterior INT,
  subCategoria INT,
  codUfSede INT,
  codCidadeSede INT,
  status CHAR(1),
  codSegmento INT,
  PRIMARY KEY (codPublicacao)
);

CREATE TABLE associativa_jornal_circulacao (
  codPublicacao INT,
  qtdeDiasCirculacao INT
);

CREATE TABLE periodo_certificados (
  Id INT NOT NULL,
  descricao VARCHAR(100),
  codTipoPublicacao INT,
  codTipoPeriodicidade INT,
  codTipoCirculacao INT,
  mesInicial INT,
  anoInicial INT,
  mes INT,
  ano INT,
  ativo CHAR(1),
  PRIMARY KEY (Id)
);

-- Newspaper circulation (filled by the import; ImportacaoRepository.JornaisIndex drops and re-adds the
-- indexes publicacao, mediaplanner and mediaplanner2 of each table)

CREATE TABLE circulacao_jornal (
  codPublicacao INT,
  codTipoCirculacao INT,
  codTipoMovimento INT,
  mes INT,
  ano INT,
  domingo INT,
  segunda INT,
  terca INT,
  quarta INT,
  quinta INT,
  sexta INT,
  sabado INT,
  KEY publicacao (codPublicacao),
  KEY mediaplanner (ano, mes, codPublicacao, codTipoCirculacao, codTipoMovimento),
  KEY mediaplanner2 (codPublicacao, ano, mes, codTipoCirculacao, codTipoMovimento)
);

CREATE TABLE circulacao_jornal_complementar (
  codPublicacao INT,
  mes INT,
  ano INT,
  precoCapaDiasUteis DECIMAL(10,2),
  precoCapaDomingo DECIMAL(10,2),
  KEY publicacao (codPublicacao),
  KEY mediaplanner (ano, mes, codPublicacao),
  KEY mediaplanner2 (codPublicacao, ano, mes)
);

CREATE TABLE circulacao_jornal_dias_da_semana (
  codPublicacao INT,
  mes INT,
  ano INT,
  domingo INT,
  segunda INT,
  terca INT,
  quarta INT,
  quinta INT,
  sexta INT,
  sabado INT,
  KEY publicacao (codPublicacao),
  KEY mediaplanner (ano, mes, codPublicacao),
  KEY mediaplanner2 (codPublicacao, ano, mes)
);

CREATE TABLE circulacao_jornal_regional (
  codPublicacao INT,
  codEstado INT,
  mes INT,
  ano INT,
  metropolitana CHAR(1),
  domingo INT,
  segSab INT,
  segDom INT,
  KEY publicacao (codPublicacao),
  KEY mediaplanner (ano, mes, codPublicacao, codEstado),
  KEY mediaplanner2 (codPublicacao, ano, mes, codEstado)
);

CREATE TABLE circulacao_jornal_regional_avulsa_assinatura (
  codPublicacao INT,
  codEstado INT,
  mes INT,
  ano INT,
  domingoAvulsa INT,
  segSabAvulsa INT,
  domingoAssinatura INT,
  segSabAssinatura INT,
  KEY publicacao (codPublicacao),
  KEY mediaplanner (ano, mes, codPublicacao, codEstado),
  KEY mediaplanner2 (codPublicacao, ano, mes, codEstado)
);

-- Magazine circulation (filled by the import; ImportacaoRepository.RevistasIndex drops and re-adds the
-- indexes publicacao, mediaplanner and mediaplanner2 of each table)

CREATE TABLE circulacao_revista (
  codPublicacao INT,
  codTipoCirculacao INT,
  codTipoPeriodicidade INT,
  codEstado INT,
  metropolitana CHAR(1),
  mes INT,
  ano INT,
  mesFinal INT,
  anoFinal INT,
  idPeriodo INT,
  periodo VARCHAR(20),
  anoPeriodo INT,
  qtdeCirculacao INT,
  KEY publicacao (codPublicacao),
  KEY mediaplanner (ano, anoFinal, mes, mesFinal, codPublicacao, codTipoPeriodicidade, codTipoCirculacao, metropolitana, codEstado),
  KEY mediaplanner2 (codPublicacao, ano, mes, anoFinal, mesFinal, codTipoPeriodicidade)
);

CREATE TABLE circulacao_revista_complementar (
  codPublicacao INT,
  codTipoCirculacao INT,
  codTipoPeriodicidade INT,
  mes INT,
  ano INT,
  mesFinal INT,
  anoFinal INT,
  idPeriodo INT,
  periodo VARCHAR(20),
  anoPeriodo INT,
  preco DECIMAL(10,2),
  edicaoDigital INT,
  edicaoDigitalExterior INT,
  edicaoDigitalSemSobreposicao INT,
  edicaoDigitalSemSobreposicaoExterior INT,
  vendaAvulsaNaoLocalizavel INT,
  nroEdicao1 INT,
  edicao1 INT,
  nroEdicao2 INT,
  edicao2 INT,
  nroEdicao3 INT,
  edicao3 INT,
  nroEdicao4 INT,
  edicao4 INT,
  nroEdicao5 INT,
  edicao5 INT,
  KEY publicacao (codPublicacao),
  KEY mediaplanner (ano, anoFinal, mes, mesFinal, codPublicacao, codTipoPeriodicidade, codTipoCirculacao),
  KEY mediaplanner2 (codPublicacao, ano, mes, anoFinal, mesFinal, codTipoPeriodicidade)
);

CREATE TABLE circulacao_revista_discriminacao (
  codPublicacao INT,
  codTipoPeriodicidade INT,
  mes INT,
  ano INT,
  mesFinal INT,
  anoFinal INT,
  idPeriodo INT,
  periodo VARCHAR(20),
  anoPeriodo INT,
  flagRamoEspecialidade INT,
  ordem INT,
  discriminacao VARCHAR(255),
  empresas INT,
  exemplares INT,
  KEY publicacao (codPublicacao),
  KEY mediaplanner (ano, anoFinal, mes, mesFinal, codPublicacao, codTipoPeriodicidade, flagRamoEspecialidade, ordem),
  KEY mediaplanner2 (codPublicacao, ano, mes, anoFinal, mesFinal, codTipoPeriodicidade)
);

-- Free publications (gratuitos)

CREATE TABLE gra_tipo_ponto (
  idTipoPonto INT NOT NULL,
  descricaoTipoPonto VARCHAR(100),
  PRIMARY KEY (idTipoPonto)
);

CREATE TABLE gra_dados_gratuito_planner (
  idPublicacao INT,
  mes INT,
  ano INT,
  idUf INT,
  idRegiao INT,
  idTipoPonto INT,
  auditado INT
);

CREATE TABLE gra_dados_gratuito (
  idPublicacao INT,
  idPontoDistribuicao INT,
  dataReparte DATE,
  realizado INT,
  auditado INT,
  qtdePontos INT,
  idObservacao INT,
  flagDivulgado CHAR(1)
);

CREATE TABLE gra_ponto_distribuicao (
  idPublicacao INT,
  idPontoDistribuicao INT,
  idTipoPonto INT,
  idMunicipio INT,
  idZona INT,
  latitude DECIMAL(10,7),
  longitude DECIMAL(10,7)
);

CREATE TABLE gra_semana_distribuicao (
  idPublicacao INT,
  domingo CHAR(1),
  segunda CHAR(1),
  terca CHAR(1),
  quarta CHAR(1),
  quinta CHAR(1),
  sexta CHAR(1),
  sabado CHAR(1)
);

CREATE TABLE gra_observacao (
  idPublicacao INT,
  idObservacao INT,
  descricaoObservacao VARCHAR(255)
);

CREATE TABLE gra_zona (
  idPublicacao INT,
  idZona INT,
  descricaoZona VARCHAR(100)
);

CREATE TABLE gra_dados_filiados (
  idPublicacao INT,
  flagRegional CHAR(1)
);

-- Certificates

CREATE TABLE ooh_certificado (
  idPublicacao INT,
  mes INT,
  ano INT,
  divulgado CHAR(1)
);

CREATE TABLE website (
  cod_filiado INT NOT NULL,
  exibicao VARCHAR(255),
  flag_status CHAR(1),
  flag_stand_by CHAR(1),
  PRIMARY KEY (cod_filiado)
);

CREATE TABLE dados_complementares (
  cod_filiado INT,
  ano INT,
  mes INT,
  semana_ano INT
);

CREATE TABLE metricas_certificadas (
  cod_filiado INT,
  data DATE,
  flag_producao CHAR(1)
);

CREATE TABLE relatorio_auditoria (
  idRelatorioAuditoria INT NOT NULL AUTO_INCREMENT,
  arquivo LONGTEXT,
  codCirculacao INT,
  periodo DATE,
  idUser INT,
  dataCadastro DATETIME,
  PRIMARY KEY (idRelatorioAuditoria)
);

-- Users and members

CREATE TABLE perfil (
  Id INT NOT NULL,
  ds_perfil VARCHAR(100),
  PRIMARY KEY (Id)
);

CREATE TABLE users (
  Id INT NOT NULL AUTO_INCREMENT,
  login VARCHAR(255),
  nome VARCHAR(255),
  senha VARCHAR(255),
  chave VARCHAR(64),
  rg VARCHAR(20),
  tipo_perfil INT,
  perfilDegustacao CHAR(1),
  dataCadastro DATETIME,
  ultimoAcesso DATETIME,
  PRIMARY KEY (Id)
);

CREATE TABLE users_filiados (
  codFiliado INT,
  codUser INT
);

CREATE TABLE filiado_web (
  cod_editor INT NOT NULL,
  razao_social VARCHAR(255),
  ativo INT,
  PRIMARY KEY (cod_editor)
);

CREATE TABLE filiado_streaming (
  IdFiliado INT NOT NULL AUTO_INCREMENT,
  Filiado VARCHAR(255),
  CNPJ VARCHAR(20),
  Ativo INT,
  PRIMARY KEY (IdFiliado)
);

-- Blog

CREATE TABLE blog_categoria (
  idCategoria INT NOT NULL,
  descricaoCategoria VARCHAR(100),
  classe VARCHAR(100),
  PRIMARY KEY (idCategoria)
);

CREATE TABLE blog (
  idPost INT NOT NULL AUTO_INCREMENT,
  idUser INT,
  idCategoria INT,
  dataHora DATETIME,
  titulo VARCHAR(255),
  post LONGTEXT,
  flagPublicado CHAR(1) DEFAULT 'N',
  PRIMARY KEY (idPost)
);

-- Intranet

CREATE TABLE intranet_atas_das_assembleias (
  id INT NOT NULL AUTO_INCREMENT,
  data DATE,
  assunto VARCHAR(500),
  nome_arquivo VARCHAR(255),
  link_arquivo VARCHAR(500),
  ordem INT,
  PRIMARY KEY (id)
);

CREATE TABLE intranet_comites_especialistas (
  id INT NOT NULL AUTO_INCREMENT,
  presidente VARCHAR(255),
  agencia VARCHAR(255),
  comite VARCHAR(255),
  descricao_comite TEXT,
  definicao_comite TEXT,
  PRIMARY KEY (id)
);

CREATE TABLE intranet_comunicados (
  id INT NOT NULL AUTO_INCREMENT,
  comunicado VARCHAR(100),
  titulo VARCHAR(500),
  nome_arquivo VARCHAR(255),
  link_arquivo VARCHAR(500),
  PRIMARY KEY (id)
);

CREATE TABLE intranet_conselho_diretor_presidente (
  id INT NOT NULL AUTO_INCREMENT,
  presidente_nome VARCHAR(255),
  presidente_agencia_anunciante VARCHAR(255),
  presidente_email VARCHAR(255),
  vice1_nome VARCHAR(255),
  vice1_agencia_anunciante VARCHAR(255),
  vice1_email VARCHAR(255),
  vice2_nome VARCHAR(255),
  vice2_agencia_anunciante VARCHAR(255),
  vice2_email VARCHAR(255),
  vigencia VARCHAR(50),
  PRIMARY KEY (id)
);

CREATE TABLE intranet_conselho_diretor_agencias_anunciantes (
  id INT NOT NULL AUTO_INCREMENT,
  nome VARCHAR(255),
  agencia_anunciante VARCHAR(255),
  email VARCHAR(255),
  PRIMARY KEY (id)
);

CREATE TABLE intranet_conselho_diretor_veiculos (
  id INT NOT NULL AUTO_INCREMENT,
  nome VARCHAR(255),
  veiculo VARCHAR(255),
  email VARCHAR(255),
  PRIMARY KEY (id)
);

CREATE TABLE intranet_documentos_estatuto_social (
  id INT NOT NULL,
  descricao VARCHAR(500),
  nome_arquivo VARCHAR(255),
  link_arquivo VARCHAR(500),
  PRIMARY KEY (id)
);

CREATE TABLE intranet_documentos_normas_tecnicas (
  id INT NOT NULL,
  descricao VARCHAR(500),
  nome_arquivo VARCHAR(255),
  link_arquivo VARCHAR(500),
  PRIMARY KEY (id)
);

-- Old audit workflow (SPA), read by Spa/ManutencaoRepository to migrate it to SQL Server

CREATE TABLE spa_principal (
  id_pa_principal INT NOT NULL,
  id_gerente INT,
  id_circulacao INT,
  id_periodo INT,
  ano_periodo INT,
  id_filiado INT,
  id_tipo_auditoria INT,
  responsavel VARCHAR(255),
  funcao VARCHAR(255),
  resp_circulacao VARCHAR(255),
  email_circulacao VARCHAR(255),
  observacao TEXT,
  PRIMARY KEY (id_pa_principal)
);

CREATE TABLE spa_agenda (
  id_pa_principal INT,
  previsao_data_inicio DATETIME,
  previsao_data_fim DATETIME,
  data_alteracao DATETIME
);

CREATE TABLE spa_agenda_auditores (
  id_pa_principal INT,
  id_auditor INT,
  data DATE,
  periodo CHAR(1)
);

CREATE TABLE spa_auditor_responsavel (
  id_pa_principal INT,
  id_auditor INT
);

CREATE TABLE spa_status_historico (
  id_pa_principal INT,
  id_status INT,
  data_hora DATETIME
);

CREATE TABLE spa_resultado (
  id_resultado INT NOT NULL,
  descricao VARCHAR(100),
  PRIMARY KEY (id_resultado)
);

CREATE TABLE spa_publicacao (
  id_pa_principal INT,
  id_publicacao INT,
  id_referencia INT,
  id_tipo_circulacao INT,
  id_resultado INT,
  nro_aferido INT,
  nro_ra VARCHAR(50)
);

CREATE TABLE spa_subitem (
  id_subitem INT NOT NULL,
  descricao VARCHAR(255),
  ordem_subitem INT,
  PRIMARY KEY (id_subitem)
);

CREATE TABLE spa_item_subitem (
  id_pa_principal INT,
  id_subitem INT,
  descricao TEXT
);

CREATE TABLE spa_usuario_permissao (
  usuario_id INT,
  agendar CHAR(1),
  elaborar CHAR(1),
  aprovar CHAR(1),
  manutencao CHAR(1)
);
