[Option]
ICBody = NT94101_40
Client = Quaneno
